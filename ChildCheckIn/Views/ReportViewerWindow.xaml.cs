/*
 * A window that shows a report and exports it to a file. Write-only properties pass report
 * parameters, such as ids, dates, flags, the report stream and the name, into a private view
 * model. When the window loads, the view model builds the report while a wait cursor is shown.
 * Values assigned after that point reach the view model only after LoadReport has run. The Export
 * button toggles a popup, and its Save button asks for a path and passes it to the view model for
 * export.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;
using ChildCheckIn.Data;
using ChildCheckIn.Models;
using ChildCheckIn.ViewModels;
using Microsoft.Win32;

namespace ChildCheckIn.Views
{
    public partial class ReportViewerWindow
    {
        private readonly ReportViewerViewModel _vm = new ReportViewerViewModel();

        public ReportViewerWindow()
        {
            InitializeComponent();

            // The view model is bound and given the window reference right after
            // InitializeComponent, before any property setter or the Loaded handler can use it.
            DataContext = _vm;
            _vm.View = this;
        }

        public int ChildNum
        {
            set { _vm.ChildNum = value; }
        }

        public int ClassNumber
        {
            set { _vm.ClassNumber = value; }
        }

        public ClassGenderType GenderType
        {
            set { _vm.GenderType = value; }
        }

        public string FamilyNum
        {
            set { _vm.FamilyNum = value; }
        }

        public DateTime FromDate
        {
            set { _vm.FromDate = value; }
        }

        public bool IncludeInactive
        {
            set { _vm.IncludeInactive = value; }
        }

        public int NumVisitsThreshold
        {
            set { _vm.NumVisitsThreshold = value; }
        }
        
        public bool PrintClassesOnSeparatePage
        {
            set { _vm.PrintClassesOnSeparatePage = value; }
        }

        public int ProgramId
        {
            set { _vm.ProgramId = value; }
        }

        public Stream ReportStream
        {
            set { _vm.ReportStream = value; }
        }

        public string ReportName
        {
            set { _vm.ReportName = value; }
        }

        public bool SortChildrenByLastName
        {
            set { _vm.SortChildrenByLastName = value; }
        }

        public DateTime ToDate
        {
            set { _vm.ToDate = value; }
        }


        public string WorkerNum
        {
            set { _vm.WorkerNum = value; }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // LoadReport runs on the UI thread, so the wait cursor stays for the whole load. The
            // arrow comes back only when the call returns.
            Cursor = Cursors.Wait;
            _vm.LoadReport();
            Cursor = Cursors.Arrow;
        }

        private void ExportButtonClick(object sender, RoutedEventArgs e)
        {
            //Show the popup that displays the "Save" button
            ExportPopup.IsOpen = !ExportPopup.IsOpen;
        }

        private void SaveButtonClick(object sender, RoutedEventArgs e)
        {
            //Remove popup after clicking "Save" button
            ExportPopup.IsOpen = false;

            //Show the dialog allowing user to specify the file path
            var dlg = new SaveFileDialog {FileName = _vm.ReportName, DefaultExt = _vm.SelectedFormatExtension, Filter = _vm.SelectedFormatFilter};

            // ShowDialog returns a nullable bool. Only an explicit true exports; cancelling or
            // closing the dialog writes nothing.
            if (dlg.ShowDialog() == true)
            {
                _vm.ExportReport(dlg.FileName);
            }
        }
    }
}
