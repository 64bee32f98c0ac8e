/*
 * Code-behind for a WPF dialog that adds or edits a family. It creates one AddEditFamilyViewModel,
 * makes it the DataContext, gives it a reference back to the window, and forwards nearly every
 * button, text and focus event to it. Callers set IsModifyingFamily and SelectedFamilyModel, which
 * pass straight through to the view model. Loading calls Initialize, and closing with a
 * DialogResult of true saves the area code and zip code lists. OK and the four badge print and
 * preview buttons act only after FamilySaved returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarsaNor;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;
using MessageBox = GarsaNor.IxvotraMessageBox;
using HelpLibrary = System.Windows.Forms.Help;

namespace ChildCheckIn.Views
{
    public partial class AddEditFamilyWindow
    {
        /// <summary>
        /// Created with the window and kept for its lifetime; every handler and both properties act
        /// on this single instance.
        /// </summary>
        private readonly AddEditFamilyViewModel _vm = new AddEditFamilyViewModel();

        public AddEditFamilyWindow()
        {
            InitializeComponent();

            DataContext = _vm;
            // Set in the constructor, so the view model already holds the window when Loaded later
            // calls Initialize.
            _vm.View = this;
        }

        /// <summary>
        /// Write-only pass-through; the window keeps no copy, so the flag lives only in the view
        /// model.
        /// </summary>
        public bool IsModifyingFamily
        {
            set { _vm.IsModifyingFamily = value; }
        }

        public FamilyModel SelectedFamilyModel
        {
            get { return _vm.SelectedFamilyModel; }
            set { _vm.SelectedFamilyModel = value; }
        }

        #region UI stuff

        private void AddChildButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.AddChild();

            // If the grid is still empty there is no last row, and Items[Count - 1] below would
            // index -1.
            if (ChildDataGrid.Items.Count == 0)
                return;

            // Select the child's name so the volunteer can type it in right away

            ChildDataGrid.Focus();  // Need to focus before we can call BeginEdit below

            // Targets the last row and the column at index 1; this needs the grid to have at least
            // two columns.
            DataGridCellInfo childNameCell =
                new DataGridCellInfo(
                    ChildDataGrid.Items[ChildDataGrid.Items.Count - 1],
                    ChildDataGrid.Columns[1]
                );

            ChildDataGrid.CurrentCell = childNameCell;
            ChildDataGrid.ScrollIntoView(ChildDataGrid.Items[ChildDataGrid.Items.Count - 1]);
            // BeginEdit works on CurrentCell, so the cell is set and scrolled into view first.
            ChildDataGrid.BeginEdit();
        }

        private void BrowseForChildsPhotoButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.PromptForChildsPicture();
        }

        private void BrowseForPhotoButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.PromptForPicture();
        }

        private void AddEditFamilyWindowClosed(object sender, EventArgs e)
        {
            // DialogResult is true only after OK saved the family, so Cancel or any other close
            // skips saving the lists; the == true check also covers a null result.
            if (DialogResult == true)
                _vm.SaveAreaCodeAndZipCodes();
        }

        private void AddEditFamilyWindowLoaded(object sender, RoutedEventArgs e)
        {
            _vm.Initialize();
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void CityKeyUp(object sender, KeyEventArgs e)
        {
            _vm.SelectStateAndZip();
        }

        private void CityLostFocus(object sender, RoutedEventArgs e)
        {
            _vm.AddCityToList();
        }
 
        private void CitySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and nothing is copied then.
            if (SelectedFamilyModel == null || e.AddedItems.Count < 1)
                return;

            // The model gets the chosen city before SelectStateAndZip runs, so the lookup sees the
            // new value rather than the previous one.
            SelectedFamilyModel.City = e.AddedItems[0].ToString();

            _vm.SelectStateAndZip();
        }

        private void DeleteCity(object sender, RoutedEventArgs e)
        {
            // Blank or whitespace-only text gives nothing to delete, and no prompt is shown.
            if (string.IsNullOrWhiteSpace(City.Text))
                return;

            // The city is removed only when the dialog returns true; false or null leaves the list
            // unchanged.
            if (MessageBox.ShowDialog(string.Format("Delete '{0}' from the list?", City.Text), "Confirm Delete",
                "Delete", "Don't Delete", false, MessageType.Question) == true)
                _vm.DeleteCityFromList(City.Text);
        }

        private void DeleteZipCode(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(ZipCode.Text))
                return;

            if (MessageBox.ShowDialog(string.Format("Delete '{0}' from the list?", ZipCode.Text), "Confirm Delete",
                "Delete", "Don't Delete", false, MessageType.Question) == true)
                _vm.DeleteZipCodeFromList(ZipCode.Text);
        }

        private void EditAllergiesButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.EditAllergies();
        }

        private void EditAuthorizedAdultsButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.EditAuthorizedAdults();
        }

        private void EditMorePhoneNumbersButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.EditMorePhoneNumbers();
        }

        private void FamilyNameLostFocus(object sender, RoutedEventArgs e)
        {
            // Text is trimmed before it is handed over, so "  Smith " arrives as "Smith".
            _vm.FamilyNameLostFocus(FamilyName.Text.Trim());
        }

        private void ZipCodeLostFocus(object sender, RoutedEventArgs e)
        {
            _vm.AddZipCodeToList();
        }

        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            // Opens the compiled help file at the AddFamily topic, with no parent control.
            HelpLibrary.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "AddFamily.htm");
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // If FamilySaved returns false, the window stays open and DialogResult is left unset.
            if (_vm.FamilySaved())
            {
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Print the permanent badges for the family.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintPermanentButtonClick(object sender, RoutedEventArgs e)
        {
            if (_vm.FamilySaved())
            {
                _vm.PrintPermanentBadgesNow();
            }
        }

        private void PrintPreviewPermanentButtonClick(object sender, RoutedEventArgs e)
        {
            // As with both print buttons and the temporary preview, a failed save means no badges
            // are produced.
            if (_vm.FamilySaved())
            {
                _vm.PreviewPermanentBadges();
            }
        }

        private void PrintPreviewTemporaryButtonClick(object sender, RoutedEventArgs e)
        {
            if (_vm.FamilySaved())
            {
                _vm.PreviewTemporaryBadges();
            }
        }

        /// <summary>
        /// Print the temporary badges for the family.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintTemporaryButtonClick(object sender, RoutedEventArgs e)
        {
            if (_vm.FamilySaved())
            {
                _vm.PrintTemporaryBadgesNow();
            }
        }

        private void RemoveChildButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.RemoveChild();
        }

        private void RemovePhotoClick(object sender, RoutedEventArgs e)
        {
            _vm.RemovePhoto();
        }

        private void RotatePhotoClick(object sender, RoutedEventArgs e)
        {
            _vm.RotatePhoto();
        }

        private void SelectAllLinkClicked(object sender, RoutedEventArgs e)
        {
            // Passing true selects every entry; the handler below passes false to clear them.
            _vm.SelectOrUnselectAll(true);
        }

        private void TakePhotoClick(object sender, RoutedEventArgs e)
        {
            _vm.TakePhoto();
        }

        private void UnselectAllLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.SelectOrUnselectAll(false);
        }

        /// <summary>
        /// Fires every time the text of the second guardian's first name changes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Guardian2FirstNameTextChanged(object sender, TextChangedEventArgs e)
        {
            // Copy the family name to the second guardian's last name when that is still empty
            if (Guardian2FirstName.Text.Length == 1 && string.IsNullOrWhiteSpace(Guardian2LastName.Text.Trim()))
                Guardian2LastName.Text = FamilyName.Text;

            // The copy above fires only when the first name is exactly one character long, for
            // example right after typing "J" into an empty box, and only if the last name is
            // blank, so it never overwrites a last name already entered; the phone type list is
            // refreshed on every change.
            _vm.RefreshPhoneTypeList();
        }

        #endregion
    }
}
