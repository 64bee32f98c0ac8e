using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ChildCheckIn
{
	/// <summary>
	/// Contains properties and methods that need to be accessed from various
	/// areas within the application
	/// </summary>
	public static class GlobalVariables
	{
		#region Properties

		/// <summary>
		/// Number of days back from current date to check for Birthdays
		/// </summary>
		public static int BirthdayReminderDays { get; set; }

		/// <summary>
		/// The name of this computer
		/// </summary>
		public static string ComputerName { get; set; }

		/// <summary>
		/// The connection string for the database
		/// </summary>
		public static string ConnectionString { get; set; }

		/// <summary>
		/// The default area code for the organization. This is used when the 
		/// user enters a phone number.
		/// </summary>
		public static string DefaultAreaCode { get; set; }

		/// <summary>
		/// Check "Display Birthday Reminders Report on Database Open" preference on system settings
		/// </summary>
		public static bool DisplayBirthdayReminders { get; set; }

		/// <summary>
		/// Green check mark indicating the label was printed
		/// </summary>
		public static BitmapImage GreenCheckMark { get; set; }

		/// <summary>
		/// Indicator if data has been changed by using the edit form but not saved
		/// </summary>
		public static bool HasCheckInChanges { get; set; }

		/// <summary>
		/// If inactive members/Workers should be included in the Upcoming Birthdays report.
		/// </summary>
		public static bool IncludeInactiveForBirthdayReminders { get; set; }

		/// <summary>
		/// If no photo exists - this image will be used
		/// </summary>
		public static BitmapImage MissingPhoto { get; set; }

		/// <summary>
		/// Logo file loaded into memory
		/// </summary>
		public static BitmapImage OrganizationLogo { get; set; }

		/// <summary>
		/// The name of the printer where permanent badges are to be printed
		/// </summary>
		public static string PermanentBadgePrinter { get; set; }

		/// <summary>
		/// Path where we retrieve and store all photos.
		/// </summary>
		public static string PhotoPath { get; set; }

		/// <summary>
		/// Print barcode indicator sent as part of Check In process
		/// </summary>
		public static bool PrintBarcode { get; set; }

		/// <summary>
		/// Print childs photo indicator sent as part of Check In process
		/// </summary>
		public static bool PrintChildsPhoto { get; set; }

		/// <summary>
		/// The name of the printer where Temporary badges are to be printed
		/// </summary>
		public static string TemporaryBadgePrinter { get; set; }

		/// <summary>
		/// Yellow check mark indicating the label was not printed
		/// </summary>
		public static BitmapImage YellowCheckMark { get; set; }

		/// <summary>
		/// The name of the video device
		/// </summary>
		public static string VideoDevice { get; set; }
		#endregion

		#region Methods

		/// <summary>
		/// The name of the database that CreateDatabase.sql creates.
		/// </summary>
		public const string DatabaseName = "ChildCheckIn";

		/// <summary>
		/// Builds the connection string of the database on the given SQL Server computer ("." is this
		/// computer), signing in with the Windows account.
		/// </summary>
		public static string BuildConnectionString(string computerName)
		{
			var builder = new SqlConnectionStringBuilder
			{
				DataSource = computerName,
				InitialCatalog = DatabaseName,
				IntegratedSecurity = true,
				MultipleActiveResultSets = true
			};
			return builder.ConnectionString;
		}

		/// <summary>
		/// Reads ComputerName, PhotoPath and VideoDevice from the program's user settings and builds
		/// ConnectionString from the computer name. An empty photo path becomes a Photos folder in the
		/// shared documents, created when missing.
		/// </summary>
		public static void LoadLocalSettings()
		{
			var settings = Properties.Settings.Default;
			ComputerName = string.IsNullOrWhiteSpace(settings.ComputerName) ? "." : settings.ComputerName;
			PhotoPath = settings.PhotoPath;
			if (string.IsNullOrWhiteSpace(PhotoPath))
			{
				PhotoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "ChildCheckIn", "Photos");
				Directory.CreateDirectory(PhotoPath);
			}
			VideoDevice = settings.VideoDevice;
			ConnectionString = BuildConnectionString(ComputerName);
		}
		#endregion
	}
}
