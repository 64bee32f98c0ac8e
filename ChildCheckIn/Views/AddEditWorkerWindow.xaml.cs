/*
 * Code-behind for the modal dialog that adds or edits a worker, with its own view model as binding
 * context and back-reference. Initialize runs on Loaded rather than in the constructor, so a
 * caller can set IsModifyingWorker and SelectedWorkerModel between construction and ShowDialog. OK
 * and every print or preview button first call WorkerSaved and go on only when it returns true.
 * The city and zip-code pick lists are edited through focus, key and selection events, and they
 * are persisted only in the Closed handler after an accepted OK.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;
using GarsaNor;

namespace ChildCheckIn.Views
{
	public partial class AddEditWorkerWindow
	{
		private readonly AddEditWorkerViewModel _vm = new AddEditWorkerViewModel();


		public AddEditWorkerWindow()
		{
			InitializeComponent();
			DataContext = _vm;
			_vm.View = this;
		}


		/// <summary>
		/// This property is write-only and has no getter. Set it before the window is shown,
		/// because the view model's Initialize runs on Loaded.
		/// </summary>
		public bool IsModifyingWorker
		{
			set { _vm.IsModifyingWorker = value; }
		}


		public WorkerModel SelectedWorkerModel
		{
			get { return _vm.SelectedWorkerModel; }
			set { _vm.SelectedWorkerModel = value; }
		}


		/// <summary>
		/// Closed fires for every way the window is closed. OkButtonClick is the only place here
		/// that sets DialogResult to true, so the lists are saved only after WorkerSaved has
		/// succeeded.
		/// </summary>
		private void AddEditWorkerWindowClosed(object sender,
		                                       System.EventArgs e)
		{
			if (((Window)sender).DialogResult == true)
			{
				_vm.SaveAreaCodeAndZipCodes();
			}
		}


		private void AddEditWorkerWindowLoaded(object sender,
		                                       RoutedEventArgs e)
		{
			_vm.Initialize();
		}


		private void BrowseForPhotoButtonClick(object sender,
		                                       RoutedEventArgs e)
		{
			_vm.PromptForPicture();
		}


		private void CancelButtonClick(object sender,
		                               RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		/// <summary>
		/// This runs on every key release in the city box, so the state and zip are re-looked-up
		/// while the user types, not only when the field loses focus.
		/// </summary>
		private void CityKeyUp(object sender,
		                       KeyEventArgs e)
		{
			_vm.SelectStateAndZip();
		}


		private void CityLostFocus(object sender,
		                           RoutedEventArgs e)
		{
			_vm.AddCityToList();
		}


		private void CitySelectionChanged(object sender,
		                                  SelectionChangedEventArgs e)
		{
			// There is nothing to copy when no worker is loaded yet, or when the selection was
			// cleared and AddedItems is empty.
			if ((SelectedWorkerModel == null) || (e.AddedItems.Count < 1))
			{
				return;
			}
			SelectedWorkerModel.City = e.AddedItems[0].ToString();
			_vm.SelectStateAndZip();
		}


		private void DeleteCity(object sender,
		                        RoutedEventArgs e)
		{
			// A blank or whitespace-only city is ignored without asking the user anything.
			if (string.IsNullOrWhiteSpace(City.Text))
			{
				return;
			}

			bool? result = IxvotraMessageBox.ShowDialog(string.Format("Delete '{0}' from the list?",
			                                                       City.Text),
			                                        "Confirm Delete",
			                                        "Delete",
			                                        "Don't Delete",
			                                        false,
			                                        MessageType.Question);
			// Only an explicit true deletes the entry. A false or null result from the dialog
			// leaves the list unchanged.
			if (result == true)
			{
				_vm.DeleteCityFromList(City.Text);
			}
		}


		private void DeleteZipCode(object sender,
		                           RoutedEventArgs e)
		{
			// This follows the same rule as DeleteCity: a blank entry is ignored, and an entry is
			// removed only on an explicit true confirmation.
			if (string.IsNullOrWhiteSpace(ZipCode.Text))
			{
				return;
			}

			bool? result = IxvotraMessageBox.ShowDialog(string.Format("Delete '{0}' from the list?",
			                                                       ZipCode.Text),
			                                        "Confirm Delete",
			                                        "Delete",
			                                        "Don't Delete",
			                                        false,
			                                        MessageType.Question);
			if (result == true)
			{
				_vm.DeleteZipCodeFromList(ZipCode.Text);
			}
		}


		private void HelpButtonClick(object sender,
		                             RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null,
			                                   "ChildCheckIn.chm",
			                                   System.Windows.Forms.HelpNavigator.Topic,
			                                   "SetupWorkers.htm");
		}


		private void OkButtonClick(object sender,
		                           RoutedEventArgs e)
		{
			if (_vm.WorkerSaved())
			{
				DialogResult = true;
				Close();
			}
		}


		private void PrintPreviewPermanentButtonClick(object sender,
		                                              RoutedEventArgs e)
		{
			// Each print and preview handler saves the worker first. If WorkerSaved returns false,
			// nothing is printed or previewed and the window stays open.
			if (_vm.WorkerSaved())
			{
				_vm.PreviewPermanentBadge();
			}
		}


		private void PrintPreviewTemporaryButtonClick(object sender,
		                                              RoutedEventArgs e)
		{
			if (_vm.WorkerSaved())
			{
				_vm.PreviewTemporaryBadge();
			}
		}


		private void PrintPermanentButtonClick(object sender,
		                                       RoutedEventArgs e)
		{
			if (_vm.WorkerSaved())
			{
				_vm.PrintPermanentBadgesNow();
			}
		}


		private void PrintTemporaryButtonClick(object sender,
		                                       RoutedEventArgs e)
		{
			if (_vm.WorkerSaved())
			{
				_vm.PrintTemporaryBadgesNow();
			}
		}


		private void RemovePhotoClick(object sender,
		                              RoutedEventArgs e)
		{
			_vm.RemovePhoto();
		}


		private void RotatePhotoClick(object sender,
		                              RoutedEventArgs e)
		{
			_vm.RotatePhoto();
		}


		private void TakePhotoClick(object sender,
		                            RoutedEventArgs e)
		{
			_vm.TakePhoto();
		}

		private void WorkerLastNameLostFocus(object sender, RoutedEventArgs e)
		{
			// The text is trimmed here, so leading and trailing spaces never reach the view model.
			_vm.WorkerLastNameLostFocus(WorkerLastName.Text.Trim());
		}


		private void ZipCodeLostFocus(object sender,
		                              RoutedEventArgs e)
		{
			// Leaving the zip-code box adds the typed value to the pick list, in the same way that
			// leaving the city box adds the city.
			_vm.AddZipCodeToList();
		}
	}
}
