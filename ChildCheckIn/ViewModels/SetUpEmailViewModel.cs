using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Mail;
using System.Text.RegularExpressions;
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// The email settings of AppSettingsChildCheckIn that Send Email uses. The password is kept in the
	/// window's PasswordBox and stored encrypted with ActivationHelper.EncryptString.
	/// </summary>
	public class SetUpEmailViewModel : BindableClassBase
	{
		#region Fields

		private string _fromAccount;
		private bool _isTesting;
		private int _port;
		private bool _requireSignIn;
		private string _server;
		private string _userName;
		private bool _useSsl;

		#endregion


		#region Properties

		public string FromAccount
		{
			get { return _fromAccount; }
			set
			{
				_fromAccount = value;
				IsTested = false;
				OnPropertyChanged("FromAccount");
			}
		}

		/// <summary>
		/// True once a test mail went out with the settings as they are; any change clears it.
		/// </summary>
		public bool IsTested { get; set; }

		/// <summary>
		/// True while the test mail is being sent; the progress bar shows only then.
		/// </summary>
		public bool IsTesting
		{
			get { return _isTesting; }
			set
			{
				_isTesting = value;
				OnPropertyChanged("IsTesting");
			}
		}

		public int Port
		{
			get { return _port; }
			set
			{
				_port = value;
				IsTested = false;
				OnPropertyChanged("Port");
			}
		}

		public bool RequireSignIn
		{
			get { return _requireSignIn; }
			set
			{
				_requireSignIn = value;
				IsTested = false;
				OnPropertyChanged("RequireSignIn");
			}
		}

		public string Server
		{
			get { return _server; }
			set
			{
				_server = value;
				IsTested = false;
				OnPropertyChanged("Server");
			}
		}

		public string UserName
		{
			get { return _userName; }
			set
			{
				_userName = value;
				IsTested = false;
				OnPropertyChanged("UserName");
			}
		}

		public bool UseSsl
		{
			get { return _useSsl; }
			set
			{
				_useSsl = value;
				IsTested = false;
				OnPropertyChanged("UseSsl");
			}
		}

		public SetupEmailSettingsWindow View { get; set; }

		#endregion


		#region Methods

		public void Initialize()
		{
			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				if (appSettings != null)
				{
					FromAccount = appSettings.EmailFromAccount;
					View.PasswordPrompt.Password = ActivationHelper.DecryptString(appSettings.EmailPassword);
					Port = appSettings.EmailPort;
					Server = appSettings.EmailServer;
					RequireSignIn = appSettings.EmailRequireSignIn;
					UserName = appSettings.EmailUserName;
					UseSsl = appSettings.EmailUseSSL;
				}
			}

			// The stored settings count as tested; only changes made here need a test.
			IsTested = true;
		}

		/// <summary>
		/// Saves the settings once they are complete; untested settings are saved only when the user
		/// confirms.
		/// </summary>
		public bool SettingsSaved()
		{
			if (!Validated())
			{
				return false;
			}

			if (!IsTested && IxvotraMessageBox.ShowDialog("The e-mail settings have not been tested.\r\n\r\nWould you like to save them anyway?",
				"Save Untested Settings?", "Save", "Don't Save", false, MessageType.Question) != true)
			{
				return false;
			}

			using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var appSettings = db.AppSettingsChildCheckIns.FirstOrDefault();
				if (appSettings == null)
				{
					return false;
				}

				appSettings.EmailFromAccount = FromAccount.Trim();
				appSettings.EmailPassword = ActivationHelper.EncryptString(View.PasswordPrompt.Password);
				appSettings.EmailPort = Port;
				appSettings.EmailServer = Server.Trim();
				appSettings.EmailRequireSignIn = RequireSignIn;
				appSettings.EmailUserName = UserName;
				appSettings.EmailUseSSL = UseSsl;
				db.SaveChanges();
			}

			return true;
		}

		/// <summary>
		/// Sends a test mail to the From address on a BackgroundWorker with the settings as entered.
		/// </summary>
		public void TestSettings()
		{
			if (IsTesting || !Validated())
			{
				return;
			}

			// The control values are read here, on the window's thread, for the worker to use.
			var fromAccount = FromAccount.Trim();
			var password = View.PasswordPrompt.Password;
			var port = Port;
			var requireSignIn = RequireSignIn;
			var server = Server.Trim();
			var userName = UserName;
			var useSsl = UseSsl;

			IsTesting = true;
			var worker = new BackgroundWorker();
			worker.DoWork += (sender, e) =>
			{
				using (var message = new MailMessage(fromAccount, fromAccount, "Test message",
					"This test message was sent by Child Check-In to check the e-mail settings."))
				using (var client = new SmtpClient(server, port)
				{
					DeliveryMethod = SmtpDeliveryMethod.Network,
					EnableSsl = useSsl,
					Timeout = 15000,
					UseDefaultCredentials = !requireSignIn,
				})
				{
					if (requireSignIn)
						client.Credentials = new System.Net.NetworkCredential(userName, password);

					client.Send(message);
				}
			};
			worker.RunWorkerCompleted += TestSettingsCompleted;
			worker.RunWorkerAsync();
		}

		private void TestSettingsCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			((BackgroundWorker)sender).Dispose();
			IsTesting = false;

			if (e.Error != null)
			{
				IxvotraMessageBox.ShowDialog(string.Format("Unable to send the test message.\r\n\r\nHere's some additional information:\r\n{0}\r\n\r\n{1}",
					e.Error.Message, e.Error.InnerException == null ? "" : e.Error.InnerException.Message), "Test Failed");
				return;
			}

			IsTested = true;
			IxvotraMessageBox.ShowDialog(string.Format("A test message was sent to '{0}'.", FromAccount), "Test Succeeded", "", "", false, MessageType.Information);
		}

		/// <summary>
		/// The checks Send Email makes of these settings before it sends.
		/// </summary>
		private bool Validated()
		{
			if (string.IsNullOrEmpty(FromAccount))
			{
				IxvotraMessageBox.ShowDialog("Please enter the 'From' e-mail address.", "Invalid");
				return false;
			}

			if (!Regex.IsMatch(FromAccount.Trim(), @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$"))
			{
				IxvotraMessageBox.ShowDialog("Please enter a valid 'From' e-mail address.", "Invalid");
				return false;
			}

			if (string.IsNullOrWhiteSpace(Server))
			{
				IxvotraMessageBox.ShowDialog("Please enter the name of the e-mail 'Server'.", "Invalid");
				return false;
			}

			if (Port == 0)
			{
				IxvotraMessageBox.ShowDialog("Please enter the 'Port' for outgoing e-mail.", "Invalid");
				return false;
			}

			if (RequireSignIn)
			{
				if (string.IsNullOrEmpty(UserName))
				{
					IxvotraMessageBox.ShowDialog("Please enter the user name for sending outgoing e-mails.", "Invalid");
					return false;
				}

				if (string.IsNullOrEmpty(View.PasswordPrompt.Password))
				{
					IxvotraMessageBox.ShowDialog("Please enter the password for sending outgoing e-mails.", "Invalid");
					return false;
				}
			}

			return true;
		}

		#endregion
	}
}
