/*
 * A dialog that collects the options for a report. Nearly every property reads or writes the
 * same-named setting on a private view model. The write-only Show* properties, ReportType and
 * TimesText pass settings into that view model. The readable properties return the user's choices.
 * The constructor binds the view model, gives it a reference to this window and then initializes
 * it. The Display button closes the window with a true result only when the view model accepts and
 * saves the settings. Key handlers let Tab leave a numeric box while other keys keep focus there.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;
using ChildCheckIn.Data;

namespace ChildCheckIn.Views
{
    public partial class ReportParametersWindow
    {
        public int AttendanceNumber
        {
            get { return _vm.AttendanceNumber; }
            set { _vm.AttendanceNumber = value; }
        }

        public bool DisplaySpecificChoices
        {
            get { return _vm.DisplaySpecificChoices; }
        }

        public DateTime FromDate
        {
            // With a predefined range type the start date comes from the predefined value;
            // otherwise it comes from the custom one. The setter always writes the custom value,
            // so a value set while a predefined range is selected is not the one read back.
            get { return _vm.SelectedDateRangeType == DateRangeType.Predefined ? _vm.FromDatePredefined : _vm.FromDate; }
            set { _vm.FromDate = value; }
        }

        public ClassGenderType GenderType
        {
            get { return _vm.GenderType; }
            set { _vm.GenderType = value; }
        }

        public GroupByChoice GroupByChoice
        {
            get { return _vm.SelectedGroupByChoice; }
            set { _vm.SelectedGroupByChoice = value; }
        }

        public bool IncludeInactive
        {
            get { return _vm.IncludeInactive; }
            set { _vm.IncludeInactive = value; }
        }

        public IndividualReportChoice IndividualReportChoiceSelection
        {
            get { return _vm.IndividualReportChoiceSelection; }
            set { _vm.IndividualReportChoiceSelection = value; }
        }

        public bool IsWorkerChoiceAvailable
        {
            get { return _vm.IsWorkerChoiceAvailable; }
            set { _vm.IsWorkerChoiceAvailable = value; }
        }

        public bool PrintClassesOnSeparatePage
        {
            get { return _vm.PrintClassesOnSeparatePage; }
            set { _vm.PrintClassesOnSeparatePage = value; }
        }

        public string ReportName
        {
            get { return _vm.ReportName; }
        }

        public ReportChoice ReportType
        {
            set { _vm.ReportType = value; }
        }

        public Class SelectedClass
        {
            get { return _vm.SelectedClass; }
        }

        public IndividualReportModel SelectedIndividual
        {
            get { return _vm.SelectedIndividual; }
        }

        public Program SelectedProgram
        {
            get { return _vm.SelectedProgram; }
        }

        public bool ShowAgeRange
        {
            set { _vm.ShowAgeRange = value; }
        }

        public bool ShowClassList
        {
            set { _vm.ShowClassList = value; }
        }

        public bool ShowClassGenderChoices
        {
            set { _vm.ShowClassGenderChoices = value; }
        }

        public bool ShowDates
        {
            set { _vm.ShowDates = value; }
        }

        public bool ShowGroupByChoices
        {
            set { _vm.ShowGroupByChoices = value; }
        }

        public bool ShowIncludeInactiveChoice
        {
            set { _vm.ShowIncludeInactiveChoice = value; }
        }

        public bool ShowIndividualListChoice
        {
            set { _vm.ShowIndividualListChoice = value; }
        }

        public bool ShowNameSortingChoice
        {
            set { _vm.ShowNameSortingChoice = value; }
        }

        public bool ShowNumAttendanceChoices
        {
            set { _vm.ShowNumAttendanceChoices = value; }
        }

        public bool ShowProgramList
        {
            set { _vm.ShowProgramList = value; }
        }

        public bool ShowSeparatePageChoice
        {
            set { _vm.ShowSeparatePageChoice = value; }
        }

        public bool SortChildrenByLastName
        {
            get { return _vm.SortChildrenByLastName; }
            set { _vm.SortChildrenByLastName = value; }
        }

        public string TimesText
        {
            set { _vm.TimesText = value; }
        }

        public DateTime ToDate
        {
            // Follows the same rule as FromDate: predefined ranges return the predefined end date,
            // and the setter only writes the custom end date.
            get { return _vm.SelectedDateRangeType == DateRangeType.Predefined ? _vm.ToDatePredefined : _vm.ToDate; }
            set { _vm.ToDate = value; }
        }

        /// <summary>
        /// Created with the window and never replaced, so every property above reads and writes
        /// this one instance.
        /// </summary>
        private readonly ReportParametersViewModel _vm = new ReportParametersViewModel();
        
        public ReportParametersWindow()
        {
            InitializeComponent();

            DataContext = _vm;

            // The back-reference is assigned before Initialize runs, so Initialize already sees
            // this window.
            _vm.View = this;

            //Must set data context before initialization
            _vm.Initialize();
        }

        /// <summary>
        /// When SaveSettings returns false, nothing happens and the window stays open with the
        /// user's entries intact.
        /// </summary>
        private void DisplayReportButtonClick(object sender, RoutedEventArgs e)
        {
            if (_vm.SaveSettings())
            {
                //Return true to main window
                DialogResult = true;
                Close();
            }
        }

        /// <summary>
        /// Each listed report type opens its own topic in the same help file. Any other report
        /// type, including one added later, falls back to the general reports topic.
        /// </summary>
        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            if (_vm.ReportType == ReportChoice.AttendanceChartReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "AttendanceChartReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.AttendanceReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "AttendanceReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.AttendanceRollBookReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "AttendanceRollReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.ChildReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "ChildReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.FamilyReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "FamilyReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.InactiveReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "InactiveReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.MissingPhotoReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "MissingPhotoReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.VisitorReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "VisitorReport.htm");
            }
            else if (_vm.ReportType == ReportChoice.WorkerReport)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "WorkerReport.htm");
            }
            else
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "ReportsAndPrintOuts.htm");
            }
        }

        /// <summary>
        /// Starts true, so the first key-up a numeric box receives is consumed without moving
        /// focus. For example, Tab from a text box moves focus into a numeric box and then delivers
        /// the Tab key-up there. The flag is true, so it is cleared and focus stays. The next Tab
        /// pressed inside the box finds the flag false and moves on.
        /// </summary>
        private bool _isNonNumericUpDownLastFocus = true;

        //Problem - when tabbing from numeric up down box we want to move to the next box
        //when using the mouse wheel in the numeric up down control we do not want to move to the next control
        //it seems that the numeric still has focus when tabbing from it

        //Workaround below. We track if the last control to have focus is a non numeric control.  When it is not then
        //we leave focus on the numeric up down control, when it is we set focus to the next control
        private void NumericUpDownOnKeyUp(object sender, KeyEventArgs e)
        {
            // This branch runs before the Tab check, so any key released right after arriving from
            // another control is swallowed, not only Tab.
            if (_isNonNumericUpDownLastFocus)
            {
                _isNonNumericUpDownLastFocus = false;
                e.Handled = true;
                return;
            }

            // Keys other than Tab, such as arrows, leave focus where it is.
            if (e.Key != Key.Tab)
            {
                return;
            }

            // Wrapped lets Tab from the last control in the tab order go back to the first.
            var request = new TraversalRequest(FocusNavigationDirection.Next) { Wrapped = true };

            // The cast means this handler works only on C1NumericBox controls; any other sender
            // throws InvalidCastException.
            var control = (C1.WPF.C1NumericBox)sender;
            control.MoveFocus(request);
            // Setting the flag here makes the next numeric box reached by this Tab swallow its
            // first key-up, just as when arriving from any other control.
            _isNonNumericUpDownLastFocus = true;
        }


        /// <summary>
        /// Hooked to the LostFocus of the other controls; it arms the swallow step in
        /// NumericUpDownOnKeyUp for the next numeric box that gets focus.
        /// </summary>
        private void NonNumericUpDownLostFocus(object sender, RoutedEventArgs e)
        {
            _isNonNumericUpDownLastFocus = true;
        }
    }
}
