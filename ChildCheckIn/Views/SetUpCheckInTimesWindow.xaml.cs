using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.ViewModels;
using Application = System.Windows.Application;

namespace ChildCheckIn.Views
{
    /// <summary>
    ///   Interaction logic for SetUpCheckInTimesWindow.xaml
    /// </summary>
    public partial class SetUpCheckInTimesWindow
    {
        private readonly SetUpCheckInTimesViewModel _vm = new SetUpCheckInTimesViewModel();

        /// <summary>
        ///   Initializes a new instance of the <see cref = "SetUpCheckInTimesWindow" /> class.
        /// </summary>
        public SetUpCheckInTimesWindow()
        {
            InitializeComponent();
            // The view model is owned by this window and becomes its DataContext for the window's
            // lifetime.
            DataContext = _vm;
            // The view model keeps this reference so it can call ScrollSelectedItemIntoView after
            // changing the selection.
            _vm.View = this;
        }

        /// <summary>
        ///   Occurs when the window is loaded, giving focus to the list
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void SetUpCheckInTimesWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Initialize runs on Loaded so the list control exists before the view model fills and
            // selects it.
            _vm.Initialize();
            CheckInTimesList.Focus();
        }

        /// <summary>
        ///   This method exposes a view's internal method to be accessed by it's ViewModel
        /// </summary>
        public void ScrollSelectedItemIntoView()
        {
            CheckInTimesList.ScrollIntoView(CheckInTimesList.SelectedItem);
        }

        /// <summary>
        ///   Occurs when the Add CheckInTime button is clicked, giving focus to the text box
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void AddCheckInTimeButtonClick(object sender, RoutedEventArgs e)
        {
            // The time picker takes focus before the add so the new time can be entered at once.
            EditedDateTime.Focus();
            _vm.AddCheckInTime();
        }

        /// <summary>
        ///   Occurs when the Apply Edit button is clicked, applying the edit and giving focus to the list
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void ApplyEditButtonClick(object sender, RoutedEventArgs e)
        {
            // Focus returns to the list whatever ApplyEdit does; unlike the classes dialog, its
            // result is not checked.
            _vm.ApplyEdit();
            CheckInTimesList.Focus();
        }

        /// <summary>
        ///   Occurs when the Cancel button is clicked,  exiting the dialog without committing any changes
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        ///   Occurs when the Cancel Edit button is clicked, giving focus to the list
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void CancelEditButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.CancelEdit();
            CheckInTimesList.Focus();
        }

        /// <summary>
        ///   Occurs when the Help button is clicked, launching the relevant help entry.
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "SetUpCheckInTimes.htm");
        }

        /// <summary>
        ///   Occurs when the Modify CheckInTime button is clicked, giving focus to the text box
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void ModifyCheckInTimeButtonClick(object sender, RoutedEventArgs e)
        {
            EditedDateTime.Focus();
            _vm.ModifyCheckInTime();
        }

        /// <summary>
        ///   Occurs when the OK button is clicked, closing the window with the dialog result set to true and saving all changes
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike the classes dialog, OK gives no prompt about an edit in progress; only what
            // CheckInTimesSaved covers is saved.
            if (_vm.CheckInTimesSaved())
            {
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        ///   Occurs when the Remove CheckInTime button is clicked, giving focus to the list
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void RemoveCheckInTimeButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.RemoveCheckInTime();
            CheckInTimesList.Focus();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // This runs on every close, including after OK and Cancel, so only changes still
            // unsaved raise the prompt.
            if (_vm.HasChanges)
            {
                var result = GarsaNor.IxvotraMessageBox.ShowDialog("Would you like to save the changes to the check in times?",
                                                                "Save Check In Times?", "Save", "Don't Save");
                // Don't Save or a dismissed prompt (null) let the window close with the changes
                // discarded.
                if (result != null && (bool) result)
                {
                    if (_vm.CheckInTimesSaved())
                    {
                        DialogResult = true;
                    }
                    else
                    {
                        // A failed save keeps the window open so the check-in times are not lost.
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
