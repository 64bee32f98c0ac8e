/*
 * Main window code-behind that sends menu, link and grid events to the view model and keeps only
 * view-side state itself. The Help, Mail, Reports and Setup buttons each toggle a popup list, and
 * picking an entry runs the matching view-model action. Keystrokes are watched at window level,
 * and letter and digit keys collect into an ID that a Return or Down key submits for automatic
 * check-in. Search text is sent to the view model only after typing pauses for 500 ms. Nine month
 * calendars show attendance dates and snap back to them after a click. Closing the window saves
 * check-ins and may offer a database backup.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using ChildCheckIn.ViewModels;
using C1.WPF.Schedule;

namespace ChildCheckIn.Views
{
    public partial class MainWindow
    {
        #region Private variables

        /// <summary>
        /// True only while the database options screen is open from the Setup list, so that
        /// WindowClosing skips saving and the backup prompt during that time.
        /// </summary>
        private bool _changingDatabaseOptions;
        /// <summary>
        /// Set once a letter or digit key has been added to _scannedId and cleared by any other
        /// key, so a Return or Down key submits an ID only when one is being typed.
        /// </summary>
        private bool _isBarcodeScanning;
        /// <summary>
        /// True from the first keystroke in the search box until the delayed search runs, so
        /// WindowPreviewKeyDown does not treat search typing as a barcode.
        /// </summary>
        private bool _searching;
        /// <summary>
        /// Time of the last automatic check-in; navigation keys that arrive less than a second
        /// after it are swallowed.
        /// </summary>
        private DateTime _lastAutoCheckIn = DateTime.Now;
        /// <summary>
        /// Snapshot of each calendar row's attendance dates, indexed by the row number stored in
        /// the calendar's Tag, used to undo clicks on the calendars.
        /// </summary>
        private DateList[] _monthOriginalSelectedDates = new DateList[9];
        /// <summary>
        /// Characters collected so far from letter and digit keys; for example, the keys D1, D2 and
        /// A build "12A".
        /// </summary>
        private string _scannedId = "";
        /// <summary>
        /// Debounce timer: each text change restarts it, so one search runs 500 ms after the last
        /// keystroke.
        /// </summary>
        private readonly DispatcherTimer _searchEventDelayTimer = new DispatcherTimer();
        private readonly MainWindowViewModel _vm = new MainWindowViewModel();

        #endregion

        public MainWindow()
        {
            InitializeComponent();
            // The view model gets a reference back to this window, and becoming the DataContext
            // makes the XAML bindings resolve against it.
            _vm.View = this;
            DataContext = _vm;

            // Closes every popup when the application loses focus, so none stays open while
            // another application is in front.
            Application.Current.Deactivated += ApplicationDeactivated;

            _searchEventDelayTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
            _searchEventDelayTimer.Tick += SearchEventDelayTimerTick;
        }

        private void ApplicationDeactivated(object sender, EventArgs e)
        {
            HideAllPopUps();
        }

        private void AutoCheckInFamilyOrWorker()
        {
            // Passes the collected ID to the view model, scrolls the grid to whatever it selected,
            // then clears the buffer so the next scan starts empty.
            _vm.AutoCheckInFamilyOrWorker(_scannedId);
            ScrollToSelectedListItem();
            _scannedId = "";
        }

        public void RefreshSelectedDates()
        {
            // A fresh snapshot is built on every refresh, so dates from an earlier load never
            // linger in a row.
            _monthOriginalSelectedDates = new DateList[] { new DateList(), new DateList(), new DateList(), new DateList(), new DateList(), new DateList(), new DateList(), new DateList(), new DateList() };

            // Both arrays hold nine controls and are filled in AttendanceList order, one
            // attendance record per row; rowCounter is the shared index into the controls and the
            // snapshot.
            var calendarStackArray = new[] { Month1, Month2, Month3, Month4, Month5, Month6, Month7, Month8, Month9 };
            var toolTipStackArray = new[] { Month1ToolTipMonth, Month2ToolTipMonth, Month3ToolTipMonth, Month4ToolTipMonth, Month5ToolTipMonth, Month6ToolTipMonth, Month7ToolTipMonth, Month8ToolTipMonth, Month9ToolTipMonth };
            var rowCounter = 0;
            foreach (var attendanceRecord in _vm.AttendanceList.ToArray())
            {
                // Stores the row index on the calendar, so MonthMouseLeftButtonUp can find this
                // row's snapshot from the sender alone.
                calendarStackArray[rowCounter].Tag = rowCounter;
                // The fixed bounds are assigned first and then replaced by the record's own
                // MinDate and MaxDate in the next two statements; the tooltip calendar always gets
                // the same range as the main one.
                toolTipStackArray[rowCounter].MaxDate = calendarStackArray[rowCounter].MaxDate = new DateTime(2050, 12, 31);
                toolTipStackArray[rowCounter].MinDate = calendarStackArray[rowCounter].MinDate = new DateTime(2012, 01, 01);
                toolTipStackArray[rowCounter].MaxDate = calendarStackArray[rowCounter].MaxDate = attendanceRecord.MaxDate;
                toolTipStackArray[rowCounter].MinDate = calendarStackArray[rowCounter].MinDate = attendanceRecord.MinDate;
                // Old selections are cleared before adding, so a row reused for a different record
                // shows only that record's dates.
                calendarStackArray[rowCounter].SelectedDates.Clear();
                toolTipStackArray[rowCounter].SelectedDates.Clear();

                // A record with null AttendanceDates leaves its row with an empty selection and an
                // empty snapshot.
                if (attendanceRecord.AttendanceDates != null)
                {
                    foreach (var date in attendanceRecord.AttendanceDates)
                    {
                        // Each date is rebuilt from its year, month and day, which drops any
                        // time-of-day part before it is added to the calendar, the tooltip and the
                        // snapshot.
                        calendarStackArray[rowCounter].SelectedDates.Add(new DateTime(date.Year, date.Month, date.Day));
                        toolTipStackArray[rowCounter].SelectedDates.Add(new DateTime(date.Year, date.Month, date.Day));
                        _monthOriginalSelectedDates[rowCounter].Add(new DateTime(date.Year, date.Month, date.Day));
                    }
                }

                rowCounter++;
            }
        }

        private void AddFamilyButtonClick(object sender, RoutedEventArgs e)
        {
            // Each navigation button closes the popups first, then asks the view model to switch
            // screens, then scrolls to the selected row of the list now shown.
            HideAllPopUps();
            _vm.ShowAddFamilyScreen();
            ScrollToSelectedListItem();

        }

        private void ChangeFamilyIdLinkClicked(object sender, RoutedEventArgs e)
        {
            HideAllPopUps();
            _vm.ChangeFamilyId();
        }

        private void ChangeWorkerIdLinkClicked(object sender, RoutedEventArgs e)
        {
            HideAllPopUps();
            _vm.ChangeWorkerId();
        }

        private void CheckInAllLinkClicked(object sender, RoutedEventArgs e)
        {
            // Each of these links marks or unmarks every listed entry; the argument true selects
            // all and false clears all.
            _vm.SelectOrUnselectAllForCheckIn(true);
        }

        private void CheckOutAllLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.SelectOrUnselectAllForCheckOut(true);
        }

        private void CheckOutClearAllLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.SelectOrUnselectAllForCheckOut(false);
        }

        private void ChildGrid_OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Runs whenever a binding on this grid pushes a new value, keeping the selected row in
            // view after the data changes.
            ScrollToSelectedListItem();
        }

        private void ChildrenButtonClick(object sender, RoutedEventArgs e)
        {

            HideAllPopUps();
            _vm.ShowChildrensList();
            ScrollToSelectedListItem();

        }

        private void ClearAllLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.SelectOrUnselectAllForCheckIn(false);
        }

        private void DatabaseConnectionHelpLinkClicked(object sender, RoutedEventArgs e)
        {
            // Opens a different topic of the compiled help file depending on whether the view
            // model reports a database mismatch or a connection failure.
            if (_vm.IsDatabaseMismatched)
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "TroubleshootingDatabaseMismatch.html");
            }
            else
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "TroubleshootingUnableToConnectToDatabase.html");
            }
        }

        private void FamilyGrid_OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            ScrollToSelectedListItem();
        }

        private void GettingStartedLinkClicked(object sender, RoutedEventArgs e)
        {
            HideAllPopUps();
            System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Topic, "GettingStarted.htm");
        }

        private void GuardiansButtonClick(object sender, RoutedEventArgs e)
        {

            HideAllPopUps();
            _vm.ShowParentsList();
            ScrollToSelectedListItem();

        }

        private void HelpButtonClick(object sender, RoutedEventArgs e)
        {
            // Toggles this popup; opening it closes the other popups and the search window, so at
            // most one of them is open at a time.
            HelpButtonPopup.IsOpen = !HelpButtonPopup.IsOpen;
            if (HelpButtonPopup.IsOpen)
            {
                MailButtonPopup.IsOpen = false;
                ReportsButtonPopup.IsOpen = false;
                SetupButtonPopup.IsOpen = false;
                SearchWindow.IsOpen = false;
            }
        }

        private void HelpSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Acts only when exactly one ListBoxItem was added to the selection; the reset of
            // SelectedIndex at the end of the handler fires this event again with nothing added,
            // and this check ignores that second call.
            if (e.AddedItems.Count != 1 || e.AddedItems[0].GetType() != typeof(ListBoxItem))
            {
                return; // Something went wrong
            }
            HelpButtonPopup.IsOpen = false;
            // Entries are matched by comparing the ListBoxItem's Name with the enum member's name,
            // so the names in the XAML must match those members exactly or the click does nothing.
            if (((ListBoxItem)e.AddedItems[0]).Name == HelpChoice.About.ToString())
            {
                _vm.DisplayAboutBox();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == HelpChoice.Contents.ToString())
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.TableOfContents, "");
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == HelpChoice.Index.ToString())
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Index, "");
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == HelpChoice.ObteLioOnTheWeb.ToString())
            {
                MainWindowViewModel.DisplayObteLioWebSite();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == HelpChoice.Search.ToString())
            {
                System.Windows.Forms.Help.ShowHelp(null, "ChildCheckIn.chm", System.Windows.Forms.HelpNavigator.Find, "");
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == HelpChoice.UsersManual.ToString())
            {
                _vm.DisplayUsersManual();
            }
            // Clearing the selection lets the same entry be chosen again later, since choosing an
            // entry that is already selected would not raise SelectionChanged.
            HelpButtonList.SelectedIndex = -1;
        }

        private void HideAllPopUps()
        {
            HelpButtonPopup.IsOpen = false;
            MailButtonPopup.IsOpen = false;
            ReportsButtonPopup.IsOpen = false;
            SetupButtonPopup.IsOpen = false;
            SearchWindow.IsOpen = false;
        }

        private void IntroCompleted(object sender, EventArgs e)
        {
            _vm.DisplayBirthdayReminders();
        }

        private void MainWindowLoaded(object sender, RoutedEventArgs e)
        {
            _vm.Initialize();
        }

        private void MailButtonClick(object sender, RoutedEventArgs e)
        {
            MailButtonPopup.IsOpen = !MailButtonPopup.IsOpen;
            if (MailButtonPopup.IsOpen)
            {
                HelpButtonPopup.IsOpen = false;
                ReportsButtonPopup.IsOpen = false;
                SetupButtonPopup.IsOpen = false;
                SearchWindow.IsOpen = false;
                // Opening the Mail popup also calls FinalizeCheckInInfo, as the Reports popup
                // does, before any mail action can be chosen.
                _vm.FinalizeCheckInInfo();
            }
        }

        private void MailSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count != 1 || e.AddedItems[0].GetType() != typeof(ListBoxItem))
            {
                return; // Something went wrong
            }
            MailButtonPopup.IsOpen = false;
            if (((ListBoxItem)e.AddedItems[0]).Name == MailType.Birthday.ToString())
            {
                _vm.PrintBirthdayCards();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == MailType.MissYou.ToString())
            {
                _vm.PrintMissYouCards();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == MailType.MailingLabels.ToString())
            {
                _vm.PrintMailingLabels();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == MailType.SendEmail.ToString())
            {
                _vm.SendEmail();
            }
            MailButtonList.SelectedIndex = -1;
        }

        private void ModifyFamilyButtonClick(object sender, RoutedEventArgs e)
        {
            HideAllPopUps();
            // Check-in information is finalized before the edit screen opens, in the same order as
            // for workers below.
            _vm.FinalizeCheckInInfo();
            _vm.ShowEditFamilyScreen();
        }

        private void ModifyWorkerButtonClick(object sender, RoutedEventArgs e)
        {
            HideAllPopUps();
            _vm.FinalizeCheckInInfo();
            _vm.ShowEditWorkerScreen();
        }

        private void MonthMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Restores the row's snapshot after a click, so clicking a calendar never leaves a
            // changed selection; the row number comes from the Tag set in RefreshSelectedDates.
            var c1Calendar = (C1Calendar)sender;
            if (c1Calendar == null) return;
            var rowNumber = (int)c1Calendar.Tag;
            c1Calendar.SelectedDates.Clear();
            // A copy of the snapshot is assigned, so the calendar is not handed the snapshot list
            // itself.
            var originalDates = new DateList();
            foreach (var date in _monthOriginalSelectedDates[rowNumber])
            {
                originalDates.Add(date);
            }
            c1Calendar.SelectedDates = originalDates;
        }
        private void IxvotraLogoMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering shows the logo at full opacity with a hand cursor, and leaving restores 0.7
            // opacity and the arrow; the cursor is set on the whole window.
            _vm.IxvotraLogoOpacity = 1;
            Cursor = Cursors.Hand;
        }

        private void IxvotraLogoMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _vm.IxvotraLogoOpacity = .7;
            Cursor = Cursors.Arrow;
        }

        private void IxvotraLogoMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HideAllPopUps();
            MainWindowViewModel.DisplayObteLioWebSite();
        }

        private void PrintAllTemporaryBadgesClick(object sender, RoutedEventArgs e)
        {
            HideAllPopUps();
            _vm.PrintAllTemporaryBadges();
        }

        private void PrintTemporaryBadgeMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HideAllPopUps();
            // The clicked image's DataContext is the data item of the row it sits in, and it is
            // passed to the view model to choose whose badge to print.
            _vm.PrintTemporaryBadge(((Image)sender).DataContext);
        }

        private void RefreshListLinkClicked(object sender, RoutedEventArgs e)
        {
            _vm.LoadLists();
        }

        private void ReportsButtonClick(object sender, RoutedEventArgs e)
        {
            // Opening the Reports popup closes the other popups and finalizes check-in information
            // before a report can run.
            ReportsButtonPopup.IsOpen = !ReportsButtonPopup.IsOpen;
            if (ReportsButtonPopup.IsOpen)
            {
                HelpButtonPopup.IsOpen = false;
                MailButtonPopup.IsOpen = false;
                SetupButtonPopup.IsOpen = false;
                SearchWindow.IsOpen = false;
                _vm.FinalizeCheckInInfo();
            }
        }

        private void ReportsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count != 1 || e.AddedItems[0].GetType() != typeof(ListBoxItem))
            {
                return; // Something went wrong
            }
            ReportsButtonPopup.IsOpen = false;
            if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.AttendanceReport.ToString())
            {
                _vm.DisplayAttendanceReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.AttendanceChartReport.ToString())
            {
                _vm.DisplayAttendanceChartReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.AttendanceRollBookReport.ToString())
            {
                _vm.DisplayAttendanceRollBookReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.BatchPrintBadges.ToString())
            {
                _vm.BatchPrintBadges();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.ChildReport.ToString())
            {
                _vm.DisplayChildReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.FamilyReport.ToString())
            {
                _vm.DisplayFamilyReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.InactiveReport.ToString())
            {
                _vm.DisplayInactiveReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.MissingPhotoReport.ToString())
            {
                _vm.DisplayMissingPhotoReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.FamilyInfoForm.ToString())
            {
                _vm.PrintFamilyInfoForm();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.VisitorReport.ToString())
            {
                _vm.DisplayVisitorReport();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == ReportChoice.WorkerReport.ToString())
            {
                _vm.DisplayWorkerReport();
            }
            ReportsButtonList.SelectedIndex = -1;
        }

        public void ScrollToSelectedListItem()
        {
            // Scrolls only the grid that belongs to the list type now shown; for any other
            // ListType value, or when nothing is selected, it does nothing.
            switch (_vm.SelectedListType)
            {
                case ListType.Children:
                    if (ChildGrid.SelectedItem != null)
                    {
                        ChildGrid.ScrollIntoView(ChildGrid.SelectedItem);
                    }
                    break;

                case ListType.Parents:
                    if (FamilyGrid.SelectedItem != null)
                    {
                        FamilyGrid.ScrollIntoView(FamilyGrid.SelectedItem);
                    }
                    break;

                case ListType.Workers:
                    if (WorkerGrid.SelectedItem != null)
                    {
                        WorkerGrid.ScrollIntoView(WorkerGrid.SelectedItem);
                    }
                    break;
            }
        }

        private void SearchButtonClick(object sender, RoutedEventArgs e)
        {
            // Unlike the toggle buttons, this always opens the search window, empties the search
            // box and focuses it.
            HelpButtonPopup.IsOpen = false;
            MailButtonPopup.IsOpen = false;
            ReportsButtonPopup.IsOpen = false;
            SetupButtonPopup.IsOpen = false;
            SearchWindow.IsOpen = true;
            SearchText.Text = "";
            SearchText.Focus();
        }

        private void SearchFindNext(object sender, RoutedEventArgs e)
        {
            // A blank box does nothing; otherwise the text is upper-cased with invariant culture
            // and passed with false, while the timer-driven search passes true.
            if (String.IsNullOrWhiteSpace(SearchText.Text))
            {
                return;
            }
            _vm.Search(SearchText.Text.ToUpperInvariant(), false);
        }

        private void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop followed by Start restarts the 500 ms interval. For example, typing "SMI" with
            // keys 200 ms apart runs a single search about 500 ms after the "I".
            _searching = true;
            _searchEventDelayTimer.Stop();
            _searchEventDelayTimer.Start();
        }

        private void SearchEventDelayTimerTick(object sender, EventArgs e)
        {
            // Clears the typing flag and stops the timer so it fires once per pause, then searches
            // for the current text.
            _searching = false;
            _searchEventDelayTimer.Stop();
            _vm.Search(SearchText.Text.ToUpperInvariant(), true);
        }

        private void SearchWindowCloseClick(object sender, RoutedEventArgs e)
        {
            SearchWindow.IsOpen = false;
        }

        private void SetupButtonClick(object sender, RoutedEventArgs e)
        {
            // Same toggle rule as the other popup buttons: opening it closes the rest.
            SetupButtonPopup.IsOpen = !SetupButtonPopup.IsOpen;
            if (SetupButtonPopup.IsOpen)
            {
                HelpButtonPopup.IsOpen = false;
                MailButtonPopup.IsOpen = false;
                ReportsButtonPopup.IsOpen = false;
                SearchWindow.IsOpen = false;
            }
        }

        private void SetupSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count != 1 || e.AddedItems[0].GetType() != typeof(ListBoxItem))
            {
                return; // Something went wrong
            }
            SetupButtonPopup.IsOpen = false;
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.CheckInTimes.ToString())
            {
                _vm.ShowSetUpCheckInTimesScreen();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.Classes.ToString())
            {
                _vm.ShowSetUpClassesScreen();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.DatabaseOptions.ToString())
            {
                // The flag is set only for the duration of this call, so a close that happens
                // while the options screen is open skips WindowClosing's save and backup steps.
                _changingDatabaseOptions = true;
                _vm.ShowSetupDatabaseOptionsScreen();
                _changingDatabaseOptions = false;
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.DeleteAttendanceRecords.ToString())
            {
                _vm.ShowSetupAttendanceDeletionScreen();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.DeleteInactiveFamilies.ToString())
            {
                _vm.ShowSetupInactiveDeletionScreen();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.Email.ToString())
            {
                _vm.ShowSetupEmailSettingsScreen();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.IncrementGrade.ToString())
            {
                _vm.IncrementGrade();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.OpenPhotoLocation.ToString())
            {
                // OpenPhotoLocation and DisplayObteLioWebSite are called on the type, not on the
                // _vm instance.
                MainWindowViewModel.OpenPhotoLocation();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.Options.ToString())
            {
                _vm.ShowSetupOptionsScreen();
            }
            else if (((ListBoxItem)e.AddedItems[0]).Name == SetupItem.Workers.ToString())
            {
                _vm.ShowAddWorkerScreen();
            }
            SetupButtonList.SelectedIndex = -1;
        }

        private void UseGuardian1CellForNotification(object sender, RoutedEventArgs e)
        {
            // Chooses which guardian's cell phone number the view model uses as the notification
            // ID.
            _vm.SetNotificationId(PhoneType.Guardian1Cell);
        }

        private void UseGuardian2CellForNotification(object sender, RoutedEventArgs e)
        {
            _vm.SetNotificationId(PhoneType.Guardian2Cell);
        }

        private void WindowClosing(object sender, CancelEventArgs e)
        {
            // Returns at once while the database options screen is open, without saving and
            // without touching e.Cancel, so the close goes ahead.
            if (_changingDatabaseOptions)
            {
                return;
            }
            // Child and worker check-ins are saved before the backup question, so they are kept
            // even if the close is then cancelled.
            _vm.SaveChildCheckIns();
            _vm.SaveWorkerCheckIns();
            // Only the backup question below may leave null: an earlier box's answer does not count.
            GarsaNor.IxvotraMessageBox.RealDialogResult = false;
            // The backup question is asked only when the database is available and
            // GlobalVariables.ComputerName is "."; in any other case the result stays false and
            // the window closes.
            if (_vm.IsDatabaseAvailable && GlobalVariables.ComputerName == ".")
            {
                var result = GarsaNor.IxvotraMessageBox.ShowDialog("Would you like to create a backup of the database?", 
                    "Backup Database?", "Create Backup", "Don't Backup");
                if (result == true)
                {
                    // On "Create Backup", the options window opens modally with AutoCreateBackup
                    // set, and the method returns without cancelling, so the window closes once
                    // that dialog ends.
                    var window = new SetUpDatabaseOptionsWindow
                    {
                        Owner = this,
                        AutoCreateBackup = true
                    };
                    window.ShowDialog();
                    return;
                }
            }

            // A null result from the backup question cancels the close and keeps the window open;
            // a non-null answer lets it close.
            if (GarsaNor.IxvotraMessageBox.RealDialogResult == null)
            {
                e.Cancel = true;
            }
        }

        private void WindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // While a search is pending, keys go to the search box untouched and are not collected
            // as an ID.
            if (_searching)
            {
                return;
            }
            // Return or Down ends an ID that is being typed: it records the time, marks the key
            // handled so no control also acts on it, and runs the automatic check-in.
            if (e.Key == Key.Down || e.Key == Key.Return)
            {
                if (_isBarcodeScanning)
                {
                    _lastAutoCheckIn = DateTime.Now;
                    _isBarcodeScanning = false;
                    e.Handled = true;
                    AutoCheckInFamilyOrWorker();
                    return;
                }
            }
            // Down, PageDown (Key.Next), Up and PageUp (Key.Prior) are swallowed for one second
            // after an automatic check-in, so they don't move the grid selection off the entry
            // just checked in; after that they pass through. This branch also returns early, so
            // these keys never clear _scannedId.
            if (e.Key == Key.Down || e.Key == Key.Next || e.Key == Key.Up || e.Key == Key.Prior)
            {
                if ((DateTime.Now - _lastAutoCheckIn) < TimeSpan.FromSeconds(1))
                {
                    e.Handled = true;
                }
                return;
            }
            var keyStr = e.Key.ToString();
            // Letter keys are named by one character, such as "A", and top-row digits are named
            // "D0" to "D9", so either form adds one character: D7 adds "7". Names such as
            // "NumPad7", "F1" or "LeftShift" fail this test, as does Return outside a scan, so
            // they clear the buffer.
            if (keyStr.Length == 1 || (keyStr.Length == 2 && keyStr[0] == 'D'))
            {
                _scannedId += (keyStr.Length == 2) ? keyStr[1].ToString(CultureInfo.InvariantCulture) : keyStr;
                _isBarcodeScanning = true;
            }
            else
            {
                _scannedId = "";
                _isBarcodeScanning = false;
            }
        }

        private void WindowSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Any resize asks the view model to recompute its maximum family-name size.
            _vm.UpdateMaxFamilyNameSize();
        }

        private void WorkerGrid_OnTargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Same as the other grids: keeps the selected worker in view after a binding update.
            ScrollToSelectedListItem();
        }

        private void WorkersButtonClick(object sender, RoutedEventArgs e)
        {

            HideAllPopUps();
            _vm.ShowWorkersList();
            ScrollToSelectedListItem();
        }
    }

}
