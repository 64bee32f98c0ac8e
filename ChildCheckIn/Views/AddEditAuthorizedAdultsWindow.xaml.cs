/*
 * Code-behind for a modal dialog that edits a family's authorized adults. It binds to its own view
 * model, passes SelectedFamilyModel through to it, and forwards the add and remove clicks. OK
 * closes with a true result only when the view model's RefreshAuthorizedAdults returns true;
 * otherwise the window stays open for correction.
 */
using System.Windows;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	public partial class AddEditAuthorizedAdultsWindow
	{
		private readonly AddEditAuthorizedAdultsViewModel _vm = new AddEditAuthorizedAdultsViewModel();


		public AddEditAuthorizedAdultsWindow()
		{
			InitializeComponent();
			DataContext = _vm;
			_vm.View = this;
		}


		public FamilyModel SelectedFamilyModel
		{
			get { return _vm.SelectedFamilyModel; }
			set { _vm.SelectedFamilyModel = value; }
		}


		private void AddAdultButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.AddAdult();
			AdultGrid.Focus();
		}


		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}


		private void OkButtonClick(object sender,
		                           RoutedEventArgs e)
		{
			if (_vm.RefreshAuthorizedAdults())
			{
				DialogResult = true;
				Close();
			}
		}


		private void RemoveAdultButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.RemoveAdult();
		}
	}
}
