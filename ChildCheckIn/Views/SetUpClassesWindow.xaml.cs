using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.ViewModels;
using Application = System.Windows.Application;

namespace ChildCheckIn.Views
{
    /// <summary>
    ///   Interaction logic for SetUpClassesWindow.xaml
    /// </summary>
    public partial class SetUpClassesWindow
    {
        private readonly SetUpClassesViewModel _vm = new SetUpClassesViewModel();

        /// <summary>
        ///   Initializes a new instance of the <see cref = "SetUpClassesWindow" /> class.
        /// </summary>
        public SetUpClassesWindow()
        {
            InitializeComponent();
            // The view model is created with the window and set as DataContext here, unlike the
            // recipient list, where the opener supplies it.
            DataContext = _vm;
            // Giving the view model a reference to this window lets it call
            // ScrollSelectedItemIntoView after changing the selection.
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
        private void SetUpClassesWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Initialize runs on Loaded, not in the constructor, so ClassList exists before the
            // view model fills and selects it.
            _vm.Initialize();
            ClassList.Focus();
        }

        /// <summary>
        ///   This method exposes a view's internal method to be accessed by it's ViewModel
        /// </summary>
        public void ScrollSelectedItemIntoView()
        {
            ClassList.ScrollIntoView(ClassList.SelectedItem);
        }

        /// <summary>
        ///   Occurs when the Add Class button is clicked, giving focus to the text box
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void AddClassButtonClick(object sender, RoutedEventArgs e)
        {
            // Focus moves to the name box before AddClass runs so that typing goes straight into
            // the new class name.
            EditedClassName.Focus();
            _vm.AddClass();
        }

        /// <summary>
        ///   Occurs when the Age Settings button is clicked
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void AgeSettingsButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.ShowAgeSettingsSetup();
        }

        /// <summary>
        ///   Occurs when the Apply Edit button is clicked, only applying edits if previously editing
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void ApplyEditButtonClick(object sender, RoutedEventArgs e)
        {
            // Focus returns to the list only when the edit was accepted; on failure it stays in
            // the edit box for correction.
            if (_vm.ApplyEdit())
            {
                ClassList.Focus();
            }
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
            ClassList.Focus();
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
            System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "SetUpClasses.htm");
        }

        /// <summary>
        ///   Occurs when the Modify Class button is clicked, giving focus to the text box
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void ModifyClassButtonClick(object sender, RoutedEventArgs e)
        {
            EditedClassName.Focus();
            _vm.ModifyClass();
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
            // An edit still in progress is offered for saving first, because ClassesSaved alone
            // would not include it.
            if (_vm.IsEditing)
            {
                var result = GarsaNor.IxvotraMessageBox.ShowDialog("Would you like to save the class you are currently editing?",
                                                                "Save Class?", "Save", "Don't Save");
                // A null result means the prompt was dismissed, which is handled like Don't Save:
                // the edit is dropped and saving still goes ahead.
                if (result != null && (bool) result)
                {
                    if (!_vm.ApplyEdit())
                    {
                        // A rejected edit stops the OK action, leaving the dialog open with the
                        // edit still in place.
                        return;
                    }
                }
            }
            // The dialog closes only when saving succeeds; otherwise it stays open with all
            // changes kept.
            if (_vm.ClassesSaved())
            {
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        ///   Occurs when the Remove Class button is clicked, giving focus to the list
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void RemoveClassButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.RemoveClass();
            ClassList.Focus();
        }

        /// <summary>
        ///   Occurs when the Set Up Program button is clicked, opening the SetUpProgram window.
        /// </summary>
        /// <param name="sender">
        ///   The context causing the action
        /// </param>
        /// <param name="e">
        ///   The event arguments
        /// </param>
        private void SetUpProgramButtonClick(object sender, RoutedEventArgs e)
        {
            _vm.ShowProgramSetup();
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // This handler also runs when OK or Cancel call Close, so after OK it relies on
            // HasChanges being false once ClassesSaved succeeds.
            if (_vm.HasChanges)
            {
                var result = GarsaNor.IxvotraMessageBox.ShowDialog("Would you like to save the changes to the classes?",
                                                                "Save Classes?", "Save", "Don't Save");
                if (result != null && (bool) result)
                {
                    if (_vm.ClassesSaved())
                    {
                        // Setting DialogResult while the window is closing reports success to the
                        // caller without starting another close.
                        DialogResult = true;
                    }
                    else
                    {
                        // A failed save cancels the close so unsaved classes are not lost.
                        e.Cancel = true;
                    }
                }
            }
        }
    }
}
