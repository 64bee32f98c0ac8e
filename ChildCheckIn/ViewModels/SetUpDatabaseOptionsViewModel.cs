using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Input;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// Where the database and the photos are (kept in the program's user settings), and backups of
	/// the database made and restored by the SQL Server that holds it.
	/// </summary>
	public class SetUpDatabaseOptionsViewModel : BindableClassBase
	{
		#region Fields

		private string _advancedSettingsText = "Display Advanced Settings";
		private string _backupPath;
		private string _computerName;
		private bool _connectToSharedDatabase;
		private bool _displayAdvancedSettings;
		private string _photoPath;

		#endregion


		#region Properties

		public string AdvancedSettingsText
		{
			get { return _advancedSettingsText; }
			set
			{
				_advancedSettingsText = value;
				OnPropertyChanged("AdvancedSettingsText");
			}
		}

		/// <summary>
		/// When set, Initialize creates a backup and closes the window (the backup offered on exit).
		/// </summary>
		public bool AutoCreateBackup { get; set; }

		/// <summary>
		/// The database server's backup folder; empty when the server cannot be reached.
		/// </summary>
		public string BackupPath
		{
			get { return _backupPath; }
			set
			{
				_backupPath = value;
				OnPropertyChanged("BackupPath");
			}
		}

		public string ComputerName
		{
			get { return _computerName; }
			set
			{
				_computerName = value;
				OnPropertyChanged("ComputerName");
			}
		}

		/// <summary>
		/// Choosing the shared database clears the local computer name "." so that the server's name
		/// can be typed.
		/// </summary>
		public bool ConnectToSharedDatabase
		{
			get { return _connectToSharedDatabase; }
			set
			{
				_connectToSharedDatabase = value;
				OnPropertyChanged("ConnectToSharedDatabase");
				if (value && ComputerName == ".")
				{
					ComputerName = "";
				}
			}
		}

		public bool DisplayAdvancedSettings
		{
			get { return _displayAdvancedSettings; }
			set
			{
				_displayAdvancedSettings = value;
				OnPropertyChanged("DisplayAdvancedSettings");
			}
		}

		/// <summary>
		/// False once the computer name is edited; a shared database's name is tested before it is
		/// saved.
		/// </summary>
		public bool IsConnectionTested { get; set; }

		public string PhotoPath
		{
			get { return _photoPath; }
			set
			{
				_photoPath = value;
				OnPropertyChanged("PhotoPath");
			}
		}

		public SetUpDatabaseOptionsWindow View { get; set; }

		#endregion


		#region Public Methods

		public void BrowseToPhotos()
		{
			using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = "Select the folder that holds the photos.", SelectedPath = PhotoPath })
			{
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					PhotoPath = dialog.SelectedPath;
				}
			}
		}

		/// <summary>
		/// Backs the database up into a new file, named by the date and time, in the backup folder.
		/// </summary>
		public bool CreateBackup()
		{
			if (string.IsNullOrEmpty(BackupPath))
			{
				IxvotraMessageBox.ShowDialog("The database server's backup folder could not be found, so no backup was created.", "Unable to Back Up", "", "", false, MessageType.Error);
				return false;
			}

			var fileName = Path.Combine(BackupPath, string.Format("{0}_{1:yyyy-MM-dd_HHmmss}.bak", GlobalVariables.DatabaseName, DateTime.Now));
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				using (var connection = new SqlConnection(GlobalVariables.ConnectionString))
				{
					connection.Open();
					ExecuteWithFileName(connection, "BACKUP DATABASE [" + GlobalVariables.DatabaseName + "] TO DISK = @fileName WITH INIT", fileName);
				}
			}
			catch (SqlException ex)
			{
				Mouse.OverrideCursor = null;
				IxvotraMessageBox.ShowDialog("Unable to create the backup.\r\n\r\n" + ex.Message, "Unable to Back Up", "", "", false, MessageType.Error);
				return false;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			IxvotraMessageBox.ShowDialog("The backup was created:\r\n\r\n" + fileName, "Backup Created", "", "", false, MessageType.Information);
			return true;
		}

		public void Initialize()
		{
			ComputerName = GlobalVariables.ComputerName;
			ConnectToSharedDatabase = ComputerName != ".";
			PhotoPath = GlobalVariables.PhotoPath;
			// The stored computer name is the one in use, so it needs no test before saving.
			IsConnectionTested = true;
			BackupPath = GetBackupPath();

			if (AutoCreateBackup)
			{
				CreateBackup();
				View.Close();
			}
		}

		/// <summary>
		/// Replaces the database with a backup file the user picks. The restore runs from master while
		/// the database is held in single-user mode, so no other connection blocks it.
		/// </summary>
		public bool RestoreBackup()
		{
			var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Database backups (*.bak)|*.bak|All files (*.*)|*.*", InitialDirectory = BackupPath };
			if (dialog.ShowDialog(View) != true)
			{
				return false;
			}

			if (IxvotraMessageBox.ShowDialog(string.Format("Restoring '{0}' replaces all of the data in the database with the data of the backup.\r\n\r\nWould you like to restore it?", dialog.FileName),
				"Confirm Restore", "Restore", "Don't Restore", false, MessageType.Question) != true)
			{
				return false;
			}

			var database = "[" + GlobalVariables.DatabaseName + "]";
			var master = new SqlConnectionStringBuilder(GlobalVariables.ConnectionString) { InitialCatalog = "master" };
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				// The program's own pooled connections to the database would hold it open.
				SqlConnection.ClearAllPools();
				using (var connection = new SqlConnection(master.ConnectionString))
				{
					connection.Open();
					ExecuteWithFileName(connection, "ALTER DATABASE " + database + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE", null);
					try
					{
						ExecuteWithFileName(connection, "RESTORE DATABASE " + database + " FROM DISK = @fileName WITH REPLACE", dialog.FileName);
					}
					finally
					{
						ExecuteWithFileName(connection, "ALTER DATABASE " + database + " SET MULTI_USER", null);
					}
				}
			}
			catch (SqlException ex)
			{
				Mouse.OverrideCursor = null;
				IxvotraMessageBox.ShowDialog("Unable to restore the backup.\r\n\r\n" + ex.Message, "Unable to Restore", "", "", false, MessageType.Error);
				return false;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			IxvotraMessageBox.ShowDialog("The backup was restored.", "Backup Restored", "", "", false, MessageType.Information);
			return true;
		}

		/// <summary>
		/// Saves the computer name in the user settings and points the program's connection at it. A
		/// shared database's name is tested first unless it has been tested since it was typed.
		/// </summary>
		public void SaveComputerName()
		{
			var computerName = ConnectToSharedDatabase ? (ComputerName ?? "").Trim() : ".";
			if (computerName != "." && !IsConnectionTested && !TestConnection())
			{
				return;
			}

			Properties.Settings.Default.ComputerName = computerName;
			Properties.Settings.Default.Save();
			GlobalVariables.ComputerName = computerName;
			GlobalVariables.ConnectionString = GlobalVariables.BuildConnectionString(computerName);
		}

		public void SavePhotoPath()
		{
			Properties.Settings.Default.PhotoPath = PhotoPath;
			Properties.Settings.Default.Save();
			GlobalVariables.PhotoPath = PhotoPath;
		}

		/// <summary>
		/// Opens the database on the chosen computer and reports whether that worked.
		/// </summary>
		public bool TestConnection()
		{
			var computerName = ConnectToSharedDatabase ? (ComputerName ?? "").Trim() : ".";
			if (computerName == "")
			{
				IxvotraMessageBox.ShowDialog("Please enter the name of the computer that holds the shared database.", "Missing Computer Name", "", "", false, MessageType.Exclamation);
				return false;
			}

			var builder = new SqlConnectionStringBuilder(GlobalVariables.BuildConnectionString(computerName)) { ConnectTimeout = 10 };
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				using (var connection = new SqlConnection(builder.ConnectionString))
				{
					connection.Open();
				}
			}
			catch (SqlException ex)
			{
				Mouse.OverrideCursor = null;
				IxvotraMessageBox.ShowDialog(string.Format("Unable to connect to the database on '{0}'.\r\n\r\n{1}", computerName, ex.Message), "Connection Failed", "", "", false, MessageType.Error);
				return false;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			IsConnectionTested = true;
			IxvotraMessageBox.ShowDialog(string.Format("The connection to the database on '{0}' succeeded.", computerName), "Connection Succeeded", "", "", false, MessageType.Information);
			return true;
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// Runs one statement without a time limit; the file name, when given, is the @fileName
		/// parameter.
		/// </summary>
		private static void ExecuteWithFileName(SqlConnection connection, string commandText, string fileName)
		{
			using (var command = new SqlCommand(commandText, connection) { CommandTimeout = 0 })
			{
				if (fileName != null)
				{
					command.Parameters.AddWithValue("@fileName", fileName);
				}
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// The server's default backup folder, or the folder of the database's data file on servers
		/// that do not report one; empty when the database cannot be reached.
		/// </summary>
		private static string GetBackupPath()
		{
			try
			{
				using (var connection = new SqlConnection(GlobalVariables.ConnectionString))
				using (var command = new SqlCommand("SELECT CAST(SERVERPROPERTY('InstanceDefaultBackupPath') AS nvarchar(260))", connection))
				{
					connection.Open();
					var path = command.ExecuteScalar() as string;
					if (string.IsNullOrEmpty(path))
					{
						command.CommandText = "SELECT physical_name FROM sys.database_files WHERE type = 0";
						path = Path.GetDirectoryName((string)command.ExecuteScalar());
					}
					return path;
				}
			}
			catch (SqlException)
			{
				return "";
			}
		}

		#endregion
	}
}
