/*
 * Code-behind for a modal dialog that edits email settings. It binds to its own view model, gives
 * it the window, and defers the view model's Initialize until Loaded. OK closes with a true result
 * only when SettingsSaved returns true, and the Test button is forwarded to the view model.
 */
using System.ComponentModel;
using System.Windows;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	public partial class SetupEmailSettingsWindow
	{
		private readonly SetUpEmailViewModel _vm = new SetUpEmailViewModel();


		public SetupEmailSettingsWindow()
		{
			InitializeComponent();
			DataContext = _vm;
			_vm.View = this;
		}


		private void CancelButtonClicked(object sender,
		                                 RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		private void HelpButtonClick(object sender,
		                             RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null,
			                                   "ChildCheckIn.chm",
			                                   System.Windows.Forms.HelpNavigator.Topic,
			                                   "SetUpEmailSettings.html");
		}


		private void OkButtonClicked(object sender,
		                             RoutedEventArgs e)
		{
			if (_vm.SettingsSaved())
			{
				DialogResult = true;
				Close();
			}
		}


		private void SetupEmailSettingsWindowClosing(object sender,
		                                             CancelEventArgs e)
		{
			// This turns off the progress bar's indeterminate animation as the window closes,
			// whichever way the close was started.
			_progressBar.IsIndeterminate = false;
		}


		private void SetupEmailSettingsWindowLoaded(object sender,
		                                            RoutedEventArgs e)
		{
			_vm.Initialize();
		}


		private void TestSettingsButtonClicked(object sender,
		                                       RoutedEventArgs e)
		{
			_vm.TestSettings();
		}


		/// <summary>
		/// Any edit to the password box sets the view model's IsTested back to false, whatever the
		/// previous test result was.
		/// </summary>
		private void PasswordPrompt_PasswordChanged(object sender,
		                                            RoutedEventArgs e)
		{
			_vm.IsTested = false;
		}
	}
}
