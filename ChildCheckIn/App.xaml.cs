using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using ChildCheckIn.Helpers;
using ChildCheckIn.Views;

namespace ChildCheckIn
{
	/// <summary>
	/// Starts the program: the licence check, then the local settings and the connection string,
	/// then the main window. The application ends when the main window closes.
	/// </summary>
	public partial class App
	{
		#region Methods

		protected override void OnStartup(StartupEventArgs e)
		{
			base.OnStartup(e);

			// ShutdownMode stays OnExplicitShutdown (App.xaml) while the activation prompts and
			// message boxes come and go, so closing one of them does not end the program.
			if (SoftwareExpired())
			{
				Shutdown();
				return;
			}

			GlobalVariables.LoadLocalSettings();

			// DataGridContextHelper registers itself in its static constructor; running it here
			// makes the registration happen before any grid is shown.
			RuntimeHelpers.RunClassConstructor(typeof(DataGridContextHelper).TypeHandle);

			MainWindow = new MainWindow();
			ShutdownMode = ShutdownMode.OnMainWindowClose;
			MainWindow.Show();
		}

		/// <summary>
		/// The licence check of ActivationHelper: reads the activation file beside the program,
		/// asks for the activation code when the helper asks for one, and returns whether the
		/// software has expired.
		/// </summary>
		private static bool SoftwareExpired()
		{
			string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChildCheckIn.act");
			string activationCode = "";
			int daysUntilExpiration = 0;
			string expirationDate = "";
			string lockedFlag = "";
			if (ActivationHelper.PromptForActivation(fileName, ref activationCode, ref daysUntilExpiration, ref expirationDate, ref lockedFlag))
			{
				var prompt = new InputPromptWindow
				{
					Title = "Activation",
					Prompt = string.Format("Please enter your activation code.\r\n\r\nDays remaining in the evaluation period: {0}", daysUntilExpiration),
					WindowStartupLocation = WindowStartupLocation.CenterScreen
				};
				if (prompt.ShowDialog() == true && !string.IsNullOrWhiteSpace(prompt.Value))
				{
					activationCode = prompt.Value.Trim();
					ActivationHelper.StoreActivationCode(fileName, activationCode, expirationDate ?? "");
				}
			}

			return ActivationHelper.SoftwareExpired(activationCode ?? "", daysUntilExpiration, lockedFlag);
		}

		#endregion
	}
}
