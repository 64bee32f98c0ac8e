/*
 * Code-behind for a modal dialog that edits a class's age settings. The caller supplies
 * EditedClass and OriginalEditedClass through pass-through properties, and changing either month
 * selector rebuilds the matching day list in the view model. Closing is guarded: when there are
 * unsaved changes the user is asked whether to save, and failed validation cancels the close.
 * Unlike the other dialogs, this window does not give its view model a View reference.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;
using GarsaNor;

namespace ChildCheckIn.Views
{
	public partial class AgeSettingsWindow
	{
		private readonly AgeSettingsViewModel _vm = new AgeSettingsViewModel();


		public AgeSettingsWindow()
		{
			InitializeComponent();
			DataContext = _vm;
		}


		public ClassModel EditedClass
		{
			get { return _vm.EditedClass; }
			set { _vm.EditedClass = value; }
		}


		public ClassModel OriginalEditedClass
		{
			get { return _vm.OriginalEditedClass; }
			set { _vm.OriginalEditedClass = value; }
		}


		private void BirthdayByMonthChanged(object sender,
		                                    SelectionChangedEventArgs e)
		{
			// The birthday day choices are rebuilt each time the month changes, so the day list
			// always matches the month currently selected.
			_vm.RefreshBirthdayByDayList();
		}


		private void CancelButtonClick(object sender,
		                               RoutedEventArgs e)
		{
			_vm.OriginalEditedClass = _vm.EditedClass;
			DialogResult = false;
			Close();
		}


		private void HelpButtonClick(object sender,
		                             RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null,
			                                   "ChildCheckIn.chm",
			                                   System.Windows.Forms.HelpNavigator.Topic,
			                                   "SetUpClassChangeSettings.htm");
		}


		private void MoveOnSpecificDateMonthChanged(object sender,
		                                            SelectionChangedEventArgs e)
		{
			_vm.RefreshSpecificDateDayList();
		}


		/// <summary>
		/// Validation runs before anything is copied. When it fails, OriginalEditedClass is left
		/// untouched and the window stays open.
		/// </summary>
		private void OkButtonClick(object sender,
		                           RoutedEventArgs e)
		{
			if (_vm.AgeSettingsValidated())
			{
				_vm.OriginalEditedClass = _vm.EditedClass;
				DialogResult = true;
				Close();
			}
		}


		/// <summary>
		/// This runs on every close, including OK, Cancel and the title-bar button. With pending
		/// changes and Save chosen, valid settings set DialogResult to true and invalid ones set
		/// e.Cancel to keep the window open. Choosing Don't Save, or dismissing the prompt, lets
		/// the close continue without setting DialogResult here.
		/// </summary>
		private void WindowClosing(object sender,
		                           CancelEventArgs e)
		{
			if (_vm.HasChanges)
			{
				bool? result = IxvotraMessageBox.ShowDialog("Would you like to save the changes to the age settings?",
				                                        "Save Settings?",
				                                        "Save",
				                                        "Don't Save",
				                                        false,
				                                        MessageType.Question);
				if (result == true)
				{
					if (_vm.AgeSettingsValidated())
					{
						DialogResult = true;
					}
					else
					{
						e.Cancel = true;
					}
				}
			}
		}
	}
}
