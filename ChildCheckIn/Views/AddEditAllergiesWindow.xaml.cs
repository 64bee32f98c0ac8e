/*
 * Code-behind for a dialog that keeps its state in a view model it creates itself. The constructor
 * sets that view model as the data context and gives it this window as its view. OK and Cancel
 * report true or false through DialogResult.
 */
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;

namespace ChildCheckIn.Views
{
    public partial class AddEditAllergiesWindow
    {
        private readonly AddEditAllergiesViewModel _vm = new AddEditAllergiesViewModel();

        public ChildModel SelectedChildModel
        {
            set { _vm.SelectedChildModel = value; }
            get { return _vm.SelectedChildModel; }
        }

        public AddEditAllergiesWindow()
        {
            InitializeComponent();

            DataContext = _vm;
            // The view model gets a reference back to this window, so it can act on the window
            // directly.
            _vm.View = this;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
