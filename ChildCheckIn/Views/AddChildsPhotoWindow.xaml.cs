/*
 * Code-behind for a modal dialog that edits a child's photo. The window creates its own view
 * model, makes it the binding context and hands it a reference back to the window. Each photo
 * button (browse, take, rotate, remove) is forwarded to the view-model method of the same purpose.
 * Callers set SelectedChildModel before showing the dialog and read it afterward, and the property
 * only passes through to the view model.
 */
using System.Windows;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
	public partial class AddChildsPhotoWindow
	{
		private readonly AddChildsPhotoViewModel _vm = new AddChildsPhotoViewModel();


		public AddChildsPhotoWindow()
		{
			InitializeComponent();
			DataContext = _vm;
			_vm.View = this;
		}


		public ChildModel SelectedChildModel
		{
			get { return _vm.SelectedChildModel; }
			set { _vm.SelectedChildModel = value; }
		}


		private void BrowseForPhotoButtonClick(object sender, RoutedEventArgs e)
		{
			_vm.BrowseForPhoto();
		}


		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			// The false result is what ShowDialog hands back to the caller, so the caller can tell
			// Cancel apart from OK.
			DialogResult = false;
			Close();
		}


		private void HelpButtonClick(object sender,
		                             RoutedEventArgs e)
		{
			System.Windows.Forms.Help.ShowHelp(null,
			                                   "ChildCheckIn.chm",
			                                   System.Windows.Forms.HelpNavigator.Topic,
			                                   "AddFamily.htm");
		}


		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
			Close();
		}


		private void RemovePhotoClick(object sender,
		                              RoutedEventArgs e)
		{
			_vm.RemovePhoto();
		}


		private void RotatePhotoClick(object sender, RoutedEventArgs e)
		{
			_vm.RotatePhoto();
		}


		private void TakePhotoClick(object sender, RoutedEventArgs e)
		{
			_vm.TakePhoto();
		}
	}
}
