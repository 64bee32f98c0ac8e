using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.ViewModels;
using MessageBox = System.Windows.MessageBox;

namespace ChildCheckIn.Views
{
    /// <summary>
    ///   Interaction logic for SetUpProgramsWindow.xaml
    /// </summary>
    public partial class SetUpProgramsWindow
    {
        private readonly SetUpProgramsViewModel _vm = new SetUpProgramsViewModel();

        /// <summary>
        ///   Initializes a new instance of the <see cref = "SetUpProgramsWindow" /> class.
        /// </summary>
        public SetUpProgramsWindow()
        {
            InitializeComponent();
            // The window creates its own view model and binds to it, so callers need not provide
            // one.
            DataContext = _vm;
            // This back-reference lets the view model scroll the selected program into view.
            _vm.View = this;
        }

        /// <summary>
        ///   This method exposes a view's internal method to be accessed by it's ViewModel
        /// </summary>
        public void ScrollSelectedItemIntoView()
        {
            ProgramList.ScrollIntoView(ProgramList.SelectedItem);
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
        private void SetUpProgramsWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Initialization waits for Loaded so ProgramList exists before the view model fills
            // and selects it.
            _vm.Initialize();
            ProgramList.Focus();
        }

        /// <summary>
        ///   Occurs when the Add Program button is clicked, giving focus to the text box
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void AddProgramButtonClick(object sender, RoutedEventArgs e)
        {
            // The name box takes focus before AddProgram so the new program can be named at once.
            EditedProgramName.Focus();
            _vm.AddProgram();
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
            // Focus goes back to the list even if the edit is rejected, since ApplyEdit's result
            // is not checked.
            _vm.ApplyEdit();
            ProgramList.Focus();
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
            ProgramList.Focus();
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
            System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "SetUpPrograms.htm");
        }

        /// <summary>
        ///   Occurs when the Modify Program button is clicked, giving focus to the text box
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void ModifyProgramButtonClick(object sender, RoutedEventArgs e)
        {
            EditedProgramName.Focus();
            _vm.ModifyProgram();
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
            // OK does not prompt about an edit in progress; only what ProgramsSaved covers is
            // saved, and a failed save keeps the dialog open.
            if (_vm.ProgramsSaved())
            {
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        ///   Occurs when the Remove Program button is clicked, giving focus to the list
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void RemoveProgramButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.RemoveProgram();
            ProgramList.Focus();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // Closing by OK, Cancel or the title bar all come through here, and the prompt shows
            // only while changes remain.
            if (_vm.HasChanges)
            {
                var result = GarsaNor.IxvotraMessageBox.ShowDialog("Would you like to save the changes to the programs?",
                                                                "Save Programs?", "Save", "Don't Save");
                // Don't Save or a dismissed prompt (null result) let the window close without
                // saving.
                if (result != null && (bool) result)
                {
                    if (_vm.ProgramsSaved())
                    {
                        DialogResult = true;
                    }
                    else
                    {
                        // A failed save cancels closing so the programs are not lost.
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
