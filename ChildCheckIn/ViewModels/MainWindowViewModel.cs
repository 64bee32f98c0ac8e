/*
 * Keeps the family, child and worker lists read from the database, tracks which list is shown and
 * which family, child and worker are selected, and drives check-in, badges, reports and the setup
 * screens. Each database step opens its own IXVOTRAEntities context and disposes it at once.
 * Changing the selected family or worker first saves the previous one's check-in choices, then
 * loads the new check-in panel and badges, then the nine-month attendance calendars. CheckDatabase
 * sets IsDatabaseAvailable and IsDatabaseMismatched, which most database methods check before
 * doing anything, so Initialize runs it before LoadSettings and LoadLists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;
using GarsaNor.Helpers;
using PrintingHelper = ChildCheckIn.Helpers.PrintingHelper;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model behind the main window: the lists of families, children and workers, the check-in
    /// of the selected family or worker, the attendance calendars, the temporary badges, and the
    /// menus that open the other screens.
    /// </summary>
    public class MainWindowViewModel : BindableClassBase
    {
        #region Constants

        /// <summary>
        /// The version that ChildCheckIn.Data/CreateDatabase.sql writes in the Version row.
        /// </summary>
        private const string ExpectedDatabaseVersion = "1.0";

        /// <summary>
        /// The name of the placeholder class offered when no class meets today; the converters in
        /// Converters/ check for it.
        /// </summary>
        private const string NoClassAvailable = "No class available";

        #endregion

        #region Private Fields

        /// <summary>
        /// Empty until LoadAttendance builds its nine monthly entries, which Initialize does even
        /// when no database answers.
        /// </summary>
        private List<AttendanceModel> _attendanceList = new List<AttendanceModel>();
        private List<ChildModel> _checkInChildList = new List<ChildModel>();
        private bool _checkOutChildrenAndWorkers;
        private List<ChildModel> _childList = new List<ChildModel>();
        private string _databaseStatusText = "";
        private List<TemporaryBadgeModel> _familyBadgeList = new List<TemporaryBadgeModel>();
        private List<FamilyModel> _familyList = new List<FamilyModel>();
        /// <summary>
        /// Starting opacity bound through IxvotraLogoOpacity; nothing in this class assigns it
        /// afterwards.
        /// </summary>
        private double _ixvotraLogoOpacity = .7;
        /// <summary>
        /// Holds this starting width until UpdateMaxFamilyNameSize derives one from the window.
        /// </summary>
        private double _maxFamilyNameSize = 300;
        /// <summary>
        /// LoadFamilyCheckIn clears this on every family change before choosing a guardian's cell
        /// number, so one family's number is never printed on another family's badges.
        /// </summary>
        private string _notificationId = "";
        private ChildModel _selectedChildModel;
        private FamilyModel _selectedFamilyModel;
        /// <summary>
        /// The parents' list is the starting list, so the first LoadAttendance reads family
        /// check-ins.
        /// </summary>
        private ListType _selectedListType = ListType.Parents;
        private WorkerModel _selectedWorkerModel;
        /// <summary>
        /// False, so LoadLists leaves out inactive families, their children and inactive workers
        /// until ShowInactive is set.
        /// </summary>
        private bool _showInactive;
        /// <summary>
        /// Empty before the first LoadLists; FindClass then returns null for every child, because
        /// the list has no first class.
        /// </summary>
        private List<Class> _todaysClassList = new List<Class>();
        private List<TemporaryBadgeModel> _workerBadgeList = new List<TemporaryBadgeModel>();
        private List<WorkerModel> _workerList = new List<WorkerModel>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Nine months of the selected person's check-in dates, oldest first; MainWindow's
        /// RefreshSelectedDates shows one month per calendar.
        /// </summary>
        public List<AttendanceModel> AttendanceList
        {
            get { return _attendanceList; }
            set
            {
                // There is no equality check, so assigning even the same list raises the change
                // notification again.
                _attendanceList = value;
                OnPropertyChanged("AttendanceList");
            }
        }

        /// <summary>
        /// The selected family's children with the class each is checked into today.
        /// </summary>
        public List<ChildModel> CheckInChildList
        {
            get { return _checkInChildList; }
            set
            {
                _checkInChildList = value;
                OnPropertyChanged("CheckInChildList");
            }
        }

        /// <summary>
        /// The CheckOutChildrenAndWorkers setting: whether children and workers are checked out as
        /// well as in, which shows the check-out choices.
        /// </summary>
        public bool CheckOutChildrenAndWorkers
        {
            get { return _checkOutChildrenAndWorkers; }
            set
            {
                _checkOutChildrenAndWorkers = value;
                OnPropertyChanged("CheckOutChildrenAndWorkers");
            }
        }

        /// <summary>
        /// Every child of the families in FamilyList, ordered by last name and then first name;
        /// LoadLists rebuilds it from the same filtered query.
        /// </summary>
        public List<ChildModel> ChildList
        {
            get { return _childList; }
            set
            {
                _childList = value;
                OnPropertyChanged("ChildList");
            }
        }

        /// <summary>
        /// Why the database cannot be used; empty when it can.
        /// </summary>
        public string DatabaseStatusText
        {
            get { return _databaseStatusText; }
            set
            {
                _databaseStatusText = value;
                OnPropertyChanged("DatabaseStatusText");
            }
        }

        /// <summary>
        /// The temporary badges of the selected family: the guardians' badge, then one per child.
        /// </summary>
        public List<TemporaryBadgeModel> FamilyBadgeList
        {
            get { return _familyBadgeList; }
            set
            {
                _familyBadgeList = value;
                OnPropertyChanged("FamilyBadgeList");
            }
        }

        /// <summary>
        /// Families ordered by FamilyName and then Name1, each with its last check-in date and
        /// today's check mark; LoadLists replaces the whole list.
        /// </summary>
        public List<FamilyModel> FamilyList
        {
            get { return _familyList; }
            set
            {
                _familyList = value;
                OnPropertyChanged("FamilyList");
            }
        }

        /// <summary>
        /// Derived from SelectedListType, whose setter raises this property's change along with the
        /// other derived flags.
        /// </summary>
        public bool IsChildrenListShown
        {
            get { return SelectedListType == ListType.Children; }
        }

        /// <summary>
        /// Written only by CheckDatabase; it stays false until Initialize calls that, so the
        /// guarded methods do nothing before then.
        /// </summary>
        public bool IsDatabaseAvailable { get; private set; }

        /// <summary>
        /// True only when the database answered but its Version row differs from
        /// ExpectedDatabaseVersion, including the case where the table is empty.
        /// </summary>
        public bool IsDatabaseMismatched { get; private set; }

        /// <summary>
        /// True for both the parents' and the children's lists; for example, in the children's
        /// list, a selected child whose family is found shows the family panel.
        /// </summary>
        public bool IsFamilyPanelShown
        {
            get { return SelectedListType != ListType.Workers && SelectedFamilyModel != null; }
        }

        public bool IsParentsListShown
        {
            get { return SelectedListType == ListType.Parents; }
        }

        /// <summary>
        /// Only the workers' list shows the worker panel, and only once a worker is selected.
        /// </summary>
        public bool IsWorkerPanelShown
        {
            get { return SelectedListType == ListType.Workers && SelectedWorkerModel != null; }
        }

        public bool IsWorkersListShown
        {
            get { return SelectedListType == ListType.Workers; }
        }

        /// <summary>
        /// A plain bound value that only raises its change notification.
        /// </summary>
        public double IxvotraLogoOpacity
        {
            get { return _ixvotraLogoOpacity; }
            set
            {
                _ixvotraLogoOpacity = value;
                OnPropertyChanged("IxvotraLogoOpacity");
            }
        }

        /// <summary>
        /// The widest the family name may be drawn in the check-in panel; follows the window width.
        /// </summary>
        public double MaxFamilyNameSize
        {
            get { return _maxFamilyNameSize; }
            set
            {
                _maxFamilyNameSize = value;
                OnPropertyChanged("MaxFamilyNameSize");
            }
        }

        /// <summary>
        /// The phone number printed on the children's temporary badges for the guardians to be
        /// called on.
        /// </summary>
        public string NotificationId
        {
            get { return _notificationId; }
            set
            {
                _notificationId = value;
                OnPropertyChanged("NotificationId");
            }
        }

        /// <summary>
        /// The child selected in the children's list; selecting one while that list is shown selects
        /// the child's family (a reload restoring the child leaves the guardians' choice alone).
        /// </summary>
        public ChildModel SelectedChildModel
        {
            get { return _selectedChildModel; }
            set
            {
                _selectedChildModel = value;
                OnPropertyChanged("SelectedChildModel");
                // The family is found by the child's FamilyNum; when no listed family has that ID,
                // FirstOrDefault gives null and the family selection is cleared.
                if (_selectedChildModel != null && SelectedListType == ListType.Children)
                {
                    // Going through the SelectedFamilyModel setter saves the previous family's
                    // check-ins and loads this family's check-in panel; that setter skips its own
                    // attendance load, because the children's list is shown.
                    SelectedFamilyModel = FamilyList.FirstOrDefault(family => family.FamilyId == _selectedChildModel.FamilyNum);
                }
                // Runs even when value is null, so clearing the child also empties the calendar
                // dates.
                if (SelectedListType == ListType.Children)
                {
                    LoadAttendance();
                }
            }
        }

        /// <summary>
        /// The check-ins entered for the previous family are saved before another family's
        /// children are loaded.
        /// </summary>
        public FamilyModel SelectedFamilyModel
        {
            get { return _selectedFamilyModel; }
            set
            {
                // This is a reference comparison: the same model object is ignored, but a model
                // rebuilt by LoadLists with the same FamilyId is a new object and goes through the
                // save and reload.
                if (value == _selectedFamilyModel)
                {
                    return;
                }
                // Must come before the field changes: SaveChildCheckIns reads SelectedFamilyModel
                // and CheckInChildList, and LoadFamilyCheckIn below replaces that list, so the old
                // family's choices would be lost.
                SaveChildCheckIns();
                _selectedFamilyModel = value;
                OnPropertyChanged("SelectedFamilyModel");
                OnPropertyChanged("IsFamilyPanelShown");
                // Replaces CheckInChildList and FamilyBadgeList, and resets NotificationId for the
                // new family; a null family leaves both lists empty.
                LoadFamilyCheckIn();
                // In the children's list, the SelectedChildModel setter loads the attendance
                // itself, so it is not loaded twice here.
                if (SelectedListType == ListType.Parents)
                {
                    LoadAttendance();
                }
            }
        }

        public ListType SelectedListType
        {
            get { return _selectedListType; }
            set
            {
                // Not guarded by an equality check, so re-selecting the same list type still
                // raises every derived flag and reloads the attendance.
                _selectedListType = value;
                OnPropertyChanged("SelectedListType");
                OnPropertyChanged("IsChildrenListShown");
                OnPropertyChanged("IsFamilyPanelShown");
                OnPropertyChanged("IsParentsListShown");
                OnPropertyChanged("IsWorkerPanelShown");
                OnPropertyChanged("IsWorkersListShown");
                // The dates come from whichever selection matches the new list type, so switching
                // lists switches the calendars between family, child and worker.
                LoadAttendance();
            }
        }

        /// <summary>
        /// The previous worker's check-in is saved before another worker is loaded.
        /// </summary>
        public WorkerModel SelectedWorkerModel
        {
            get { return _selectedWorkerModel; }
            set
            {
                if (value == _selectedWorkerModel)
                {
                    return;
                }
                // Writes the outgoing worker's check-in or check-out while SelectedWorkerModel
                // still points at that worker.
                SaveWorkerCheckIns();
                _selectedWorkerModel = value;
                OnPropertyChanged("SelectedWorkerModel");
                OnPropertyChanged("IsWorkerPanelShown");
                // Sets CheckedIn and CheckedOut on the new model from today's latest WorkerCheckIn
                // row, and builds that worker's badge.
                LoadWorkerCheckIn();
                if (SelectedListType == ListType.Workers)
                {
                    LoadAttendance();
                }
            }
        }

        /// <summary>
        /// Whether inactive families, children and workers are listed; a change reloads the lists.
        /// </summary>
        public bool ShowInactive
        {
            get { return _showInactive; }
            set
            {
                _showInactive = value;
                OnPropertyChanged("ShowInactive");
                // LoadLists saves pending check-ins, re-queries with the new filter, and reselects
                // by ID; a selection that is now filtered out becomes null.
                LoadLists();
            }
        }

        /// <summary>
        /// The active classes held on today's weekday, or only the "No class available" placeholder
        /// when there is none.
        /// </summary>
        public List<Class> TodaysClassList
        {
            get { return _todaysClassList; }
            set
            {
                _todaysClassList = value;
                OnPropertyChanged("TodaysClassList");
            }
        }

        /// <summary>
        /// Set by the window; it stays null until then. Dialogs use it as their owner, and Search
        /// calls View.ScrollToSelectedListItem, so View must be set before Search runs.
        /// </summary>
        public MainWindow View { get; set; }

        public List<TemporaryBadgeModel> WorkerBadgeList
        {
            get { return _workerBadgeList; }
            set
            {
                _workerBadgeList = value;
                OnPropertyChanged("WorkerBadgeList");
            }
        }

        public List<WorkerModel> WorkerList
        {
            get { return _workerList; }
            set
            {
                _workerList = value;
                OnPropertyChanged("WorkerList");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// A scanned family ID selects the family and checks in every child with a class; a scanned
        /// worker ID selects the worker and checks the worker in to the default class.
        /// </summary>
        public void AutoCheckInFamilyOrWorker(string scannedId)
        {
            // A blank or whitespace-only scan does nothing.
            if (string.IsNullOrWhiteSpace(scannedId))
            {
                return;
            }
            // For example, " ab12 " becomes "AB12"; the lookups below also ignore case.
            string id = scannedId.Trim().ToUpperInvariant();

            // Families are tried before workers, so an ID that a family and a worker share selects
            // the family.
            FamilyModel family = FamilyList.FirstOrDefault(familyModel => string.Equals(familyModel.FamilyId, id, StringComparison.OrdinalIgnoreCase));
            if (family != null)
            {
                // The list type is set first: if this family is already selected, the family
                // setter returns early, and this is the only attendance load.
                SelectedListType = ListType.Parents;
                SelectedFamilyModel = family;
                // Only children that have a real class today are checked in; this changes the
                // models in CheckInChildList and nothing else.
                SelectOrUnselectAllForCheckIn(true);
                // Selecting a family saves only the previous family, so this writes the scanned
                // family's check-ins now instead of waiting for the next selection change.
                SaveChildCheckIns();
                return;
            }

            WorkerModel worker = WorkerList.FirstOrDefault(workerModel => string.Equals(workerModel.WorkerId, id, StringComparison.OrdinalIgnoreCase));
            if (worker != null)
            {
                SelectedListType = ListType.Workers;
                SelectedWorkerModel = worker;
                // A worker with no default class is only selected; SaveWorkerCheckIns would not
                // create a row without a class anyway.
                if (worker.HasDefaultClass)
                {
                    worker.CheckedIn = true;
                }
                // With CheckedIn set, the save adds today's row in the default class unless the
                // worker already has one.
                SaveWorkerCheckIns();
            }
        }

        /// <summary>
        /// Shows the permanent badges of every family, child and worker marked to be printed; once
        /// they are printed, the marks are cleared.
        /// </summary>
        public void BatchPrintBadges()
        {
            // The badges come from database rows, so nothing is shown without a usable database.
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }

            var badgeList = new List<IBadge>();
            var previewList = new List<IBadge>();
            List<string> familyIds;
            List<int> childIds;
            List<string> workerIds;
            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Children are loaded with their families because each parent badge lists them and
                // ToFamilyModel joins their first names. The badges appear in this order: families
                // by name, then children by first name, then workers by last name.
                List<Family> families = dataContext.Families.Include(family => family.Children).Where(family => family.ToBePrinted).OrderBy(family => family.FamilyName).ToList();
                List<Child> children = dataContext.Children.Include(child => child.Family).Where(child => child.ToBePrinted).OrderBy(child => child.FirstName).ToList();
                List<Worker> workers = dataContext.Workers.Where(worker => worker.ToBePrinted).OrderBy(worker => worker.LastName).ToList();

                // The preview shows one set of badges and the print takes the other: a badge's
                // layout can have only one parent.
                foreach (List<IBadge> badges in new[] { badgeList, previewList })
                {
                    foreach (Family family in families)
                    {
                        badges.Add(new PermanentParentBadge
                        {
                            BadgeFamilyModel = ToFamilyModel(family),
                            ChildList = family.Children.Select(child => ToChildModel(child, family.FamilyName)).ToList()
                        });
                    }
                    foreach (Child child in children)
                    {
                        ChildModel childModel = ToChildModel(child, child.Family.FamilyName);
                        badges.Add(new PermanentChildBadge
                        {
                            BadgeChildModel = childModel,
                            BadgeFamilyModel = ToFamilyModel(child.Family),
                            ChildList = new List<ChildModel> { childModel }
                        });
                    }
                    foreach (Worker worker in workers)
                    {
                        // The class name is looked up once per worker on each of the two passes;
                        // when no class matches, it is null and ToWorkerModel shows an empty
                        // default class.
                        string className = dataContext.Classes.Where(workerClass => workerClass.ClassNum == worker.ClassNum).Select(workerClass => workerClass.ClassName).FirstOrDefault();
                        badges.Add(new PermanentWorkerBadge { BadgeWorkerModel = ToWorkerModel(worker, className) });
                    }
                }

                // The IDs are taken from the rows that were shown, so after printing only those
                // marks are cleared, not rows marked in the meantime.
                familyIds = families.Select(family => family.FamilyNum).ToList();
                childIds = children.Select(child => child.ChildNum).ToList();
                workerIds = workers.Select(worker => worker.WorkerNum).ToList();
            }

            // Both passes build lists of the same size, so checking one list is enough.
            if (badgeList.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("There are no badges marked to be printed.", "Batch Print Badges");
                return;
            }

            // Owner is set first: the window's size setters centre it over its owner.
            var window = new PreviewPrintJobWindow
            {
                Owner = View,
                BadgeList = badgeList,
                DisplayPrintOption = true,
                PrintList = previewList.Cast<UIElement>().ToList(),
                ReportChoice = ReportChoice.BatchPrintBadges,
                Title = "Batch Print Badges",
                WindowHeight = 700,
                WindowWidth = 700
            };
            window.ShowDialog();
            // Closing the preview without printing leaves every mark in place, so the same badges
            // are offered again next time.
            if (!window.Printed)
            {
                return;
            }

            // A new context re-reads the rows by the saved IDs; a row deleted since then is not
            // found and is simply skipped.
            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (Family family in dataContext.Families.Where(family => familyIds.Contains(family.FamilyNum)).ToList())
                {
                    family.ToBePrinted = false;
                }
                foreach (Child child in dataContext.Children.Where(child => childIds.Contains(child.ChildNum)).ToList())
                {
                    child.ToBePrinted = false;
                }
                foreach (Worker worker in dataContext.Workers.Where(worker => workerIds.Contains(worker.WorkerNum)).ToList())
                {
                    worker.ToBePrinted = false;
                }
                dataContext.SaveChanges();
            }
            // Reloads the lists so the models' ToBePrinted flags match the cleared marks.
            LoadLists();
        }

        public void ChangeFamilyId()
        {
            if (SelectedFamilyModel == null)
            {
                return;
            }
            // Saves pending check-ins under the current ID, because SaveChildCheckIns finds its
            // rows by the family's FamilyId.
            FinalizeCheckInInfo();

            string oldId = SelectedFamilyModel.FamilyId;
            // PromptForNewId turns cancel, an unchanged ID, an empty ID or one over 20 characters
            // into null; for example, old "AB12" and input " ab12 " gives "AB12", which equals the
            // old ID, so nothing happens.
            string newId = PromptForNewId("Change Family ID", string.Format("Enter the new ID for the {0} family:", SelectedFamilyModel.FamilyName), oldId);
            if (newId == null)
            {
                return;
            }
            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Only the Family table is checked for a clash; the update happens afterwards, in
                // its own context and transaction.
                if (dataContext.Families.Any(family => family.FamilyNum == newId))
                {
                    IxvotraMessageBox.ShowDialog(string.Format("The ID '{0}' is already used by another family.", newId), "ID Already Used", "", "", false, MessageType.Error);
                    return;
                }
            }

            // Family goes first: the database carries the new ID on to the rows that reference it.
            if (ChangeId(new[] { "Family", "Child", "FamilyCheckIn", "ChildCheckIn", "Contribution", "Pledge" }, "FamilyNum", oldId, newId))
            {
                // The model is updated in place before LoadLists, which captures
                // SelectedFamilyModel.FamilyId and reselects the family under its new ID.
                SelectedFamilyModel.FamilyId = newId;
                LoadLists();
            }
        }

        public void ChangeWorkerId()
        {
            if (SelectedWorkerModel == null)
            {
                return;
            }
            // Saves the worker's pending check-in while the rows still carry the old WorkerNum.
            FinalizeCheckInInfo();

            string oldId = SelectedWorkerModel.WorkerId;
            string newId = PromptForNewId("Change Worker ID", string.Format("Enter the new ID for {0}:", SelectedWorkerModel.WorkersName), oldId);
            if (newId == null)
            {
                return;
            }
            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                if (dataContext.Workers.Any(worker => worker.WorkerNum == newId))
                {
                    IxvotraMessageBox.ShowDialog(string.Format("The ID '{0}' is already used by another worker.", newId), "ID Already Used", "", "", false, MessageType.Error);
                    return;
                }
            }

            // Only the Worker and WorkerCheckIn tables carry the worker's ID here, and the Worker
            // table goes first.
            if (ChangeId(new[] { "Worker", "WorkerCheckIn" }, "WorkerNum", oldId, newId))
            {
                // As with families, the model takes the new ID first, so LoadLists reselects this
                // worker.
                SelectedWorkerModel.WorkerId = newId;
                LoadLists();
            }
        }

        public void DisplayAboutBox()
        {
            // The version shown is the executing assembly's version number.
            IxvotraMessageBox.ShowDialog(string.Format("Child Check-In\r\n\r\nVersion {0}", Assembly.GetExecutingAssembly().GetName().Version), "About Child Check-In");
        }

        public void DisplayAttendanceChartReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // The report type is given twice: to the window, so it knows which choices to offer,
            // and to DisplayReport, which uses it to pick the report stream. The Show flags decide
            // which parameter controls the window displays.
            DisplayReport(ReportChoice.AttendanceChartReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.AttendanceChartReport,
                ShowClassGenderChoices = true,
                ShowClassList = true,
                ShowDates = true,
                ShowProgramList = true
            });
        }

        public void DisplayAttendanceReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.AttendanceReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.AttendanceReport,
                ShowAgeRange = true,
                ShowClassGenderChoices = true,
                ShowClassList = true,
                ShowDates = true,
                ShowNameSortingChoice = true,
                ShowProgramList = true,
                ShowSeparatePageChoice = true
            });
        }

        public void DisplayAttendanceRollBookReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.AttendanceRollBookReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.AttendanceRollBookReport,
                ShowAgeRange = true,
                ShowClassGenderChoices = true,
                ShowClassList = true,
                ShowDates = true,
                ShowNameSortingChoice = true,
                ShowProgramList = true,
                ShowSeparatePageChoice = true
            });
        }

        /// <summary>
        /// After the splash, when the settings ask for it: the children whose birthdays fall in the
        /// next BirthdayReminderDays days; the birthday cards follow when the user asks for them.
        /// </summary>
        public void DisplayBirthdayReminders()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched || !GlobalVariables.DisplayBirthdayReminders)
            {
                return;
            }

            var recipientList = new List<CardModel>();
            string selectedCard;
            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                selectedCard = dataContext.AppSettingsChildCheckIns.Select(settings => settings.BirthdayCardFileName).FirstOrDefault();
                bool includeInactive = GlobalVariables.IncludeInactiveForBirthdayReminders;
                List<DateTime> reminderDays = Enumerable.Range(0, Math.Max(0, GlobalVariables.BirthdayReminderDays) + 1).Select(day => DateTime.Today.AddDays(day)).ToList();
                foreach (Child child in dataContext.Children.Include(child => child.Family).Where(child => includeInactive || !child.Family.InactiveCCI).ToList())
                {
                    // A 29 February birthday counts as the 28th in other years, as the card list does.
                    if (reminderDays.Any(day => day.Month == child.DOB.Month && Math.Min(child.DOB.Day, DateTime.DaysInMonth(day.Year, day.Month)) == day.Day))
                    {
                        recipientList.Add(new CardModel
                        {
                            Address = child.Family.Address,
                            BirthDate = child.DOB,
                            ChildId = child.ChildNum,
                            City = child.Family.City,
                            FamilyNum = child.FamilyNum,
                            IsSelected = true,
                            Name = (child.FirstName + " " + child.LastName).Trim(),
                            PrintedDate = child.BirthdayCardPrintedDate,
                            State = child.Family.State,
                            ZipCode = child.Family.ZipCode
                        });
                    }
                }
            }
            if (recipientList.Count == 0)
            {
                return;
            }
            if (string.IsNullOrEmpty(selectedCard))
            {
                // No card chosen yet: the one the birthday card screen offers first.
                var birthdayCards = new CardParametersViewModel { TypeOfCard = MailType.Birthday };
                birthdayCards.Initialize();
                selectedCard = birthdayCards.SelectedCard;
            }

            var reminderView = new BirthdayReminderView
            {
                Owner = View,
                RecipientList = recipientList,
                SelectedCard = selectedCard
            };
            if (reminderView.ShowDialog() == true)
            {
                new CardParametersViewModel { TypeOfCard = MailType.Birthday, View = View }.DisplayRecipients(reminderView.RecipientList);
            }
        }

        public void DisplayChildReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.ChildReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.ChildReport,
                IndividualReportChoiceSelection = IndividualReportChoice.Child,
                ShowClassGenderChoices = true,
                ShowGroupByChoices = true,
                ShowIncludeInactiveChoice = true,
                ShowIndividualListChoice = true,
                ShowNameSortingChoice = true
            });
        }

        public void DisplayFamilyReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.FamilyReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.FamilyReport,
                IndividualReportChoiceSelection = IndividualReportChoice.Family,
                ShowIncludeInactiveChoice = true,
                ShowIndividualListChoice = true,
                ShowNameSortingChoice = true
            });
        }

        public void DisplayInactiveReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // The inactive report is given only its type, so the window shows none of the optional
            // choices.
            DisplayReport(ReportChoice.InactiveReport, new ReportParametersWindow { ReportType = ReportChoice.InactiveReport });
        }

        public void DisplayMissingPhotoReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.MissingPhotoReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.MissingPhotoReport,
                ShowClassList = true,
                ShowNumAttendanceChoices = true,
                ShowProgramList = true,
                TimesText = "weeks"
            });
        }

        /// <summary>
        /// Opens the web site address kept in the program's settings with the default browser.
        /// </summary>
        public static void DisplayObteLioWebSite()
        {
            // A blank setting does nothing; otherwise the shell opens the address.
            string address = Properties.Settings.Default.WebSiteAddress;
            if (!string.IsNullOrWhiteSpace(address))
            {
                Process.Start(address);
            }
        }

        /// <summary>
        /// Opens UsersManual.html, which the build copies beside the program, with the default
        /// browser.
        /// </summary>
        public void DisplayUsersManual()
        {
            // The manual is looked for in the application's base directory, not in the current
            // working directory.
            string manual = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UsersManual.html");
            if (!File.Exists(manual))
            {
                IxvotraMessageBox.ShowDialog(string.Format("The user's manual cannot be found:\r\n'{0}'.", manual), "User's Manual");
                return;
            }
            // The shell opens the file with whatever program is associated with .html files.
            Process.Start(manual);
        }

        public void DisplayVisitorReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.VisitorReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.VisitorReport,
                ShowClassGenderChoices = true,
                ShowClassList = true,
                ShowDates = true,
                ShowNumAttendanceChoices = true,
                ShowProgramList = true,
                TimesText = "times or fewer"
            });
        }

        public void DisplayWorkerReport()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            DisplayReport(ReportChoice.WorkerReport, new ReportParametersWindow
            {
                ReportType = ReportChoice.WorkerReport,
                IndividualReportChoiceSelection = IndividualReportChoice.Worker,
                ShowIncludeInactiveChoice = true,
                ShowIndividualListChoice = true,
                ShowNameSortingChoice = true
            });
        }

        /// <summary>
        /// Saves the check-in choices made so far, so the screen or report opened next reads them.
        /// </summary>
        public void FinalizeCheckInInfo()
        {
            // Each save returns early when it has no selection or the database cannot be used, so
            // calling both is harmless when only one list is in use.
            SaveChildCheckIns();
            SaveWorkerCheckIns();
        }

        /// <summary>
        /// Called when the main window has loaded: the images, the database check, the settings, the
        /// automatic maintenance and the lists.
        /// </summary>
        public void Initialize()
        {
            // The images are loaded before the database check, so the check marks and the
            // missing-photo image exist even when no database answers.
            GlobalVariables.GreenCheckMark = LoadImage("GreenCheckMark.png");
            GlobalVariables.MissingPhoto = LoadImage("MissingPhoto.png");
            GlobalVariables.YellowCheckMark = LoadImage("YellowCheckMark.png");

            // Must run first: until it sets IsDatabaseAvailable, LoadSettings is skipped here and
            // LoadLists returns at once.
            CheckDatabase();
            if (IsDatabaseAvailable && !IsDatabaseMismatched)
            {
                // LoadSettings returns the settings row, or null when there is none, and
                // RunMaintenance then does nothing. Maintenance runs before LoadLists, so the
                // lists show its deletions and deactivations.
                RunMaintenance(LoadSettings());
                LoadLists();
            }
            // The calendars get their months even when nothing can be loaded.
            LoadAttendance();
        }

        /// <summary>
        /// Moves every child up one grade after a confirmation; Twelfth grade becomes None.
        /// </summary>
        public void IncrementGrade()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            if (IxvotraMessageBox.ShowDialog("Every child will be moved up one grade, and children in twelfth grade will have no grade.\r\n\r\nWould you like to continue?",
                "Increment Grade", "Yes", "No") != true)
            {
                return;
            }

            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Only grades below GradeType.None are raised, so children already at None stay
                // there and a second run does not push them past it.
                foreach (Child child in dataContext.Children.Where(child => child.Grade < (short)GradeType.None).ToList())
                {
                    // The stored short is incremented in place, and one SaveChanges writes every
                    // child.
                    child.Grade++;
                }
                dataContext.SaveChanges();
            }
            LoadLists();
        }

        /// <summary>
        /// Reloads today's classes and the three lists, keeping the selected family, child and
        /// worker when they are still listed.
        /// </summary>
        public void LoadLists()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // The selections are captured as IDs because the reload replaces every model object;
            // ChildId 0 stands for no selected child.
            string familyId = SelectedFamilyModel == null ? null : SelectedFamilyModel.FamilyId;
            int childId = SelectedChildModel == null ? 0 : SelectedChildModel.ChildId;
            string workerId = SelectedWorkerModel == null ? null : SelectedWorkerModel.WorkerId;
            bool showInactive = ShowInactive;
            DateTime today = DateTime.Today;
            // Pending choices are saved first; the check-in panel is then emptied, so nothing the
            // reload does to its controls reaches the database.
            FinalizeCheckInInfo();
            CheckInChildList = new List<ChildModel>();

            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // All classes, inactive ones included, are read once: the active ones for today's
                // list, and all of them for the workers' default class names.
                List<Class> classes = dataContext.Classes.ToList();
                // For example, on a Sunday only classes with the Sunday flag set and IsInactive
                // false are kept, ordered by ClassName.
                List<Class> todaysClasses = classes.Where(todaysClass => !todaysClass.IsInactive && IsClassHeldOn(todaysClass, today.DayOfWeek)).OrderBy(todaysClass => todaysClass.ClassName).ToList();
                // The placeholder carries ClassNum -1 and is recognized by IsRealClass through its
                // name.
                TodaysClassList = todaysClasses.Count > 0 ? todaysClasses : new List<Class> { new Class { ClassNum = -1, ClassName = NoClassAvailable } };

                // The latest CheckInDate per family is grouped in one query, keyed by FamilyNum.
                Dictionary<string, DateTime> familyCheckIns = dataContext.FamilyCheckIns.GroupBy(checkIn => checkIn.FamilyNum)
                    .Select(group => new { group.Key, Last = group.Max(checkIn => checkIn.CheckInDate) }).ToDictionary(last => last.Key, last => last.Last);
                List<Family> families = dataContext.Families.Include(family => family.Children).Where(family => showInactive || !family.InactiveCCI)
                    .OrderBy(family => family.FamilyName).ThenBy(family => family.Name1).ToList();
                var familyList = new List<FamilyModel>();
                foreach (Family family in families)
                {
                    FamilyModel familyModel = ToFamilyModel(family);
                    DateTime lastCheckIn;
                    // A family that was never checked in keeps the model's default LastCheckIn,
                    // CheckedIn value and check mark.
                    if (familyCheckIns.TryGetValue(family.FamilyNum, out lastCheckIn))
                    {
                        familyModel.LastCheckIn = lastCheckIn;
                        // A last check-in dated today or later counts as checked in; one from
                        // yesterday gives false and no check mark.
                        familyModel.CheckedIn = lastCheckIn >= today;
                        familyModel.CheckMarkImage = familyModel.CheckedIn ? GlobalVariables.GreenCheckMark : null;
                    }
                    familyList.Add(familyModel);
                }
                FamilyList = familyList;
                // Built from the same filtered families, so the children of inactive families are
                // hidden along with them when ShowInactive is off.
                ChildList = families.SelectMany(family => family.Children.Select(child => ToChildModel(child, family.FamilyName)))
                    .OrderBy(child => child.LastName).ThenBy(child => child.FirstName).ToList();

                Dictionary<string, DateTime> workerCheckIns = dataContext.WorkerCheckIns.GroupBy(checkIn => checkIn.WorkerNum)
                    .Select(group => new { group.Key, Last = group.Max(checkIn => checkIn.CheckInDate) }).ToDictionary(last => last.Key, last => last.Last);
                var workerList = new List<WorkerModel>();
                // Workers are filtered by their own Inactive flag.
                foreach (Worker worker in dataContext.Workers.Where(worker => showInactive || !worker.Inactive).OrderBy(worker => worker.LastName).ThenBy(worker => worker.FirstName).ToList())
                {
                    // The name comes from the list of all classes, so a default class that is
                    // inactive or not held today is still named.
                    WorkerModel workerModel = ToWorkerModel(worker, classes.Where(workerClass => workerClass.ClassNum == worker.ClassNum).Select(workerClass => workerClass.ClassName).FirstOrDefault());
                    DateTime lastCheckIn;
                    if (workerCheckIns.TryGetValue(worker.WorkerNum, out lastCheckIn))
                    {
                        workerModel.LastCheckIn = lastCheckIn;
                        workerModel.CheckedIn = lastCheckIn >= today;
                        workerModel.CheckMarkImage = workerModel.CheckedIn ? GlobalVariables.GreenCheckMark : null;
                    }
                    workerList.Add(workerModel);
                }
                WorkerList = workerList;
            }

            // Reselecting goes through the setters: the family setter's save finds an empty
            // CheckInChildList and skips it, then reloads the panel. A family that is no longer
            // listed becomes null.
            SelectedFamilyModel = FamilyList.FirstOrDefault(family => family.FamilyId == familyId);
            // In the children's list, this setter looks up the child's family again; it finds the
            // object just selected, so the family setter returns early.
            SelectedChildModel = ChildList.FirstOrDefault(child => child.ChildId == childId);
            SelectedWorkerModel = WorkerList.FirstOrDefault(worker => worker.WorkerId == workerId);
        }

        /// <summary>
        /// Opens the photo folder in the file explorer.
        /// </summary>
        public static void OpenPhotoLocation()
        {
            // A blank or missing folder gets a message that points to the setup screen, instead of
            // starting the file explorer.
            if (string.IsNullOrWhiteSpace(GlobalVariables.PhotoPath) || !Directory.Exists(GlobalVariables.PhotoPath))
            {
                IxvotraMessageBox.ShowDialog(string.Format("The photo folder cannot be found:\r\n'{0}'.\r\n\r\nChoose it under Setup, Database Options.", GlobalVariables.PhotoPath), "Photo Folder Not Found");
                return;
            }
            Process.Start(GlobalVariables.PhotoPath);
        }

        /// <summary>
        /// Prints the guardians' temporary badge and those of the checked-in children, or the
        /// worker's temporary badge.
        /// </summary>
        public void PrintAllTemporaryBadges()
        {
            // In the workers' list, WorkerBadgeList holds the one badge of the selected worker, or
            // nothing, in which case PrintTemporaryBadges returns at once.
            if (SelectedListType == ListType.Workers)
            {
                PrintTemporaryBadges(WorkerBadgeList);
                return;
            }
            // Refuses to print when no child is checked in, since a guardians' badge alone lists
            // no children.
            if (!CheckInChildList.Any(child => child.CheckedIn))
            {
                IxvotraMessageBox.ShowDialog("Please check in the children whose badges should be printed.", "No Children Checked In");
                return;
            }
            // Keeps the guardians' badge, whose Person is the family, and the badges of checked-in
            // children only.
            PrintTemporaryBadges(FamilyBadgeList.Where(badge => !(badge.Person is ChildModel) || ((ChildModel)badge.Person).CheckedIn).ToList());
        }

        public void PrintBirthdayCards()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // The three mail screens differ only in TypeOfCard and the choices they show; the
            // window does the rest.
            new MailingLabelParametersWindow
            {
                Owner = View,
                ShowClassList = true,
                ShowIncludeInactiveChoice = true,
                ShowProgramList = true,
                TypeOfCard = MailType.Birthday
            }.ShowDialog();
        }

        /// <summary>
        /// Shows the blank family info form to print, with the number of copies.
        /// </summary>
        public void PrintFamilyInfoForm()
        {
            // The blank form needs no data, so this runs without a database check.
            new PreviewPrintJobWindow
            {
                Owner = View,
                DisplayNumCopies = true,
                DisplayPrintOption = true,
                PrintButtonTooltip = "Print the Family Info Form",
                PrintList = new List<UIElement> { new FamilyInfoForm() },
                ReportChoice = ReportChoice.FamilyInfoForm,
                Title = "Family Info Form",
                WindowHeight = 800,
                WindowWidth = 700
            }.ShowDialog();
        }

        public void PrintMailingLabels()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            new MailingLabelParametersWindow
            {
                Owner = View,
                ShowClassGenderChoices = true,
                ShowClassList = true,
                ShowIncludeInactiveChoice = true,
                ShowProgramList = true,
                TypeOfCard = MailType.MailingLabels
            }.ShowDialog();
        }

        public void PrintMissYouCards()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            new MailingLabelParametersWindow
            {
                Owner = View,
                ShowClassList = true,
                ShowIncludeInactiveChoice = true,
                ShowProgramList = true,
                TypeOfCard = MailType.MissYou
            }.ShowDialog();
        }

        /// <summary>
        /// Prints one temporary badge; the item is a TemporaryBadgeModel of the check-in panel.
        /// </summary>
        public void PrintTemporaryBadge(object item)
        {
            // Any item that is not a TemporaryBadgeModel, null included, is ignored.
            var badge = item as TemporaryBadgeModel;
            if (badge != null)
            {
                PrintTemporaryBadges(new List<TemporaryBadgeModel> { badge });
            }
        }

        /// <summary>
        /// Writes the selected family's check-in choices: a ChildCheckIn row per checked-in child
        /// (removed again when the check-in is cleared), its check-out, and a FamilyCheckIn row per
        /// program the children are in today.
        /// </summary>
        public void SaveChildCheckIns()
        {
            // Captured in a local because the check mark is set on this same model after the save.
            FamilyModel familyModel = SelectedFamilyModel;
            // An empty CheckInChildList means no panel is loaded for the family (LoadLists empties
            // it first), so nothing is written or removed.
            if (familyModel == null || CheckInChildList.Count == 0 || !IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }

            try
            {
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    string familyId = familyModel.FamilyId;
                    DateTime today = DateTime.Today;
                    // Only children still in the family are written, so a child removed (or a
                    // family ID changed) in another screen leaves no row behind.
                    List<int> childIds = dataContext.Children.Where(child => child.FamilyNum == familyId).Select(child => child.ChildNum).ToList();
                    List<ChildModel> children = CheckInChildList.Where(child => childIds.Contains(child.ChildId)).ToList();
                    // A child may have several rows dated today; the loop uses only the one with
                    // the latest CheckInTime.
                    List<Data.ChildCheckIn> todaysCheckIns = dataContext.ChildCheckIns.Where(checkIn => childIds.Contains(checkIn.ChildsNum) && checkIn.CheckInDate == today).ToList();
                    // Worked out once, so every row added in this save shares the same check-in
                    // time slot.
                    DateTime checkInTime = GetCheckInTime(dataContext);

                    foreach (ChildModel child in children)
                    {
                        Data.ChildCheckIn checkIn = todaysCheckIns.Where(childCheckIn => childCheckIn.ChildsNum == child.ChildId).OrderByDescending(childCheckIn => childCheckIn.CheckInTime).FirstOrDefault();
                        // A cleared check-in, or a child without a real class, removes only
                        // today's latest row for that child.
                        if (!child.CheckedIn || !IsRealClass(child.SelectedClass))
                        {
                            if (checkIn != null)
                            {
                                dataContext.ChildCheckIns.Remove(checkIn);
                            }
                            continue;
                        }
                        if (checkIn == null)
                        {
                            // A new row takes the configured slot time from GetCheckInTime, not
                            // the exact clock time.
                            checkIn = new Data.ChildCheckIn { ChildsNum = child.ChildId, CheckInDate = today, CheckInTime = checkInTime, FamilyNum = familyId };
                            dataContext.ChildCheckIns.Add(checkIn);
                        }
                        // An existing row follows the class now selected in the panel, so moving a
                        // child to another class rewrites that row.
                        checkIn.ClassNum = child.SelectedClass.ClassNum;
                        checkIn.ProgramId = child.SelectedClass.ProgramId;
                        // The check-out time is the moment the check-out is first saved.
                        checkIn.CheckOutTime = !child.CheckedOut ? null : checkIn.CheckedOut ? checkIn.CheckOutTime : DateTime.Now;
                        // CheckOutTime is computed above from the row's old CheckedOut before this
                        // line updates it: the first save with CheckedOut sets now, later saves
                        // keep that time, and clearing the check-out sets it to null.
                        checkIn.CheckedOut = child.CheckedOut;
                        // A check-out with no name recorded is written as "Guardian(s)"; a row
                        // that is not checked out stores null.
                        checkIn.CheckedOutBy = child.CheckedOut ? (string.IsNullOrWhiteSpace(child.CheckedOutBy) ? "Guardian(s)" : child.CheckedOutBy) : null;
                    }

                    // For example, two children in program 1 classes and one in a program 2 class
                    // give {1, 2}.
                    List<int> programIds = children.Where(child => child.CheckedIn && IsRealClass(child.SelectedClass)).Select(child => child.SelectedClass.ProgramId).Distinct().ToList();
                    foreach (FamilyCheckIn familyCheckIn in dataContext.FamilyCheckIns.Where(checkIn => checkIn.FamilyNum == familyId && checkIn.CheckInDate == today).ToList())
                    {
                        // List.Remove takes out one match per existing row: with rows for programs
                        // 1 and 3 and {1, 2} needed, row 3 is deleted, and 2 is left to be added
                        // below.
                        if (!programIds.Remove(familyCheckIn.ProgramId))
                        {
                            dataContext.FamilyCheckIns.Remove(familyCheckIn);
                        }
                    }
                    foreach (int programId in programIds)
                    {
                        // Both FamilyNum and IdNum take the family ID; Notes is written as an
                        // empty string.
                        dataContext.FamilyCheckIns.Add(new FamilyCheckIn { CheckInDate = today, FamilyNum = familyId, IdNum = familyId, Notes = "", ProgramId = programId });
                    }

                    // One SaveChanges writes the child rows and family rows together.
                    dataContext.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // On failure the inner exception's message is shown when there is one, and the
                // check mark is not updated.
                IxvotraMessageBox.ShowDialog("Unable to save the check-ins.\r\n\r\n" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Saving", "", "", false, MessageType.Error);
                return;
            }
            // The check mark follows every child in the panel, including any that the filter above
            // left out of the save.
            familyModel.CheckedIn = CheckInChildList.Any(child => child.CheckedIn);
            familyModel.CheckMarkImage = familyModel.CheckedIn ? GlobalVariables.GreenCheckMark : null;
        }

        /// <summary>
        /// Writes the selected worker's check-in to the worker's default class, its check-out, or
        /// removes today's check-in when it was cleared.
        /// </summary>
        public void SaveWorkerCheckIns()
        {
            WorkerModel worker = SelectedWorkerModel;
            if (worker == null || !IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }

            try
            {
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    DateTime today = DateTime.Today;
                    // Like the child save, this works on today's latest row only.
                    WorkerCheckIn checkIn = dataContext.WorkerCheckIns.Where(workerCheckIn => workerCheckIn.WorkerNum == worker.WorkerId && workerCheckIn.CheckInDate == today)
                        .OrderByDescending(workerCheckIn => workerCheckIn.CheckInTime).FirstOrDefault();
                    // Null when the worker has no default class or its number matches no class.
                    Class defaultClass = dataContext.Classes.FirstOrDefault(workerClass => workerClass.ClassNum == worker.DefaultClassNum);
                    // Clearing the check-in deletes today's latest row, and any check-out on it
                    // goes with it.
                    if (!worker.CheckedIn)
                    {
                        if (checkIn != null)
                        {
                            dataContext.WorkerCheckIns.Remove(checkIn);
                        }
                    }
                    else if (checkIn == null && defaultClass != null && dataContext.Workers.Any(existingWorker => existingWorker.WorkerNum == worker.WorkerId))
                    {
                        // A row is created only when none exists today, the default class exists,
                        // and the worker's ID is still in the database; an existing row keeps its
                        // class.
                        checkIn = new WorkerCheckIn { CheckInDate = today, CheckInTime = GetCheckInTime(dataContext), ClassNum = defaultClass.ClassNum, ProgramId = defaultClass.ProgramId, WorkerNum = worker.WorkerId };
                        dataContext.WorkerCheckIns.Add(checkIn);
                    }
                    // Written only when the flag differs: checking out sets now, and a later save
                    // with the same flag keeps that first time; clearing it sets the time to null.
                    if (worker.CheckedIn && checkIn != null && checkIn.CheckedOut != worker.CheckedOut)
                    {
                        checkIn.CheckedOut = worker.CheckedOut;
                        checkIn.CheckOutTime = worker.CheckedOut ? DateTime.Now : (DateTime?)null;
                    }
                    dataContext.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                IxvotraMessageBox.ShowDialog("Unable to save the worker's check-in.\r\n\r\n" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Saving", "", "", false, MessageType.Error);
                return;
            }
            // Only the image is updated here; CheckedIn itself was set by the panel or by
            // LoadWorkerCheckIn.
            worker.CheckMarkImage = worker.CheckedIn ? GlobalVariables.GreenCheckMark : null;
        }

        /// <summary>
        /// Selects the first entry of the shown list whose names contain the (upper-cased) text: from
        /// the top for a new search, after the selected entry for Find Next.
        /// </summary>
        public void Search(string searchText, bool isNewSearch)
        {
            // Blank text does nothing and leaves the selection as it is.
            if (string.IsNullOrWhiteSpace(searchText))
            {
                return;
            }
            switch (SelectedListType)
            {
                case ListType.Parents:
                    // The fields are joined with spaces (null parts add nothing), and ?? keeps the
                    // current selection when no entry matches.
                    SelectedFamilyModel = FindNext(FamilyList, SelectedFamilyModel, isNewSearch, searchText,
                        family => string.Join(" ", family.FamilyName, family.Name1, family.Name2, family.Guardian2LastName, family.ChildrensNames, family.FamilyId)) ?? SelectedFamilyModel;
                    break;
                case ListType.Children:
                    SelectedChildModel = FindNext(ChildList, SelectedChildModel, isNewSearch, searchText,
                        child => string.Join(" ", child.FirstName, child.LastName, child.FamilyName)) ?? SelectedChildModel;
                    break;
                case ListType.Workers:
                    SelectedWorkerModel = FindNext(WorkerList, SelectedWorkerModel, isNewSearch, searchText,
                        worker => string.Join(" ", worker.FirstName, worker.LastName, worker.WorkerId)) ?? SelectedWorkerModel;
                    break;
            }
            // Scrolls even when the selection did not change, and needs View to be set.
            View.ScrollToSelectedListItem();
        }

        /// <summary>
        /// Checks in (or clears) every child of the selected family that has a class today.
        /// </summary>
        public void SelectOrUnselectAllForCheckIn(bool isChecked)
        {
            // Children with no class today, or only the placeholder, are left as they are.
            foreach (ChildModel child in CheckInChildList.Where(child => IsRealClass(child.SelectedClass)))
            {
                child.CheckedIn = isChecked;
                if (!isChecked)
                {
                    // Clearing a check-in also clears its check-out, so a child is never saved as
                    // checked out without being checked in.
                    child.CheckedOut = false;
                }
            }
        }

        /// <summary>
        /// Checks out (or clears the check-out of) every checked-in child; the guardians are taken
        /// as the ones who picked up a child when nobody else is chosen.
        /// </summary>
        public void SelectOrUnselectAllForCheckOut(bool isChecked)
        {
            // Only children who are checked in can be checked out.
            foreach (ChildModel child in CheckInChildList.Where(child => child.CheckedIn))
            {
                child.CheckedOut = isChecked;
                if (isChecked && string.IsNullOrWhiteSpace(child.CheckedOutBy))
                {
                    // A name already chosen is kept; only blank ones get the default.
                    child.CheckedOutBy = "Guardian(s)";
                }
            }
        }

        public void SendEmail()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            new SendEmailWindow { Owner = View }.ShowDialog();
        }

        /// <summary>
        /// Chooses the family phone printed on the children's temporary badges.
        /// </summary>
        public void SetNotificationId(PhoneType phoneType)
        {
            if (SelectedFamilyModel == null)
            {
                return;
            }
            // Takes the first non-blank number among the family's ten phone slots whose type
            // matches.
            string phoneNumber = GetPhoneNumber(SelectedFamilyModel, phoneType);
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                // Any type other than Guardian1Cell is named "Guardian 2 Cell" in the message.
                IxvotraMessageBox.ShowDialog(string.Format("This family has no {0} phone number.", phoneType == PhoneType.Guardian1Cell ? "Guardian 1 Cell" : "Guardian 2 Cell"), "No Phone Number");
                return;
            }
            NotificationId = phoneNumber;
        }

        public void ShowAddFamilyScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // Pending check-ins are saved before the add window opens, because the reload below
            // rebuilds the panel.
            FinalizeCheckInInfo();
            var window = new AddEditFamilyWindow
            {
                Owner = View,
                IsModifyingFamily = false,
                SelectedFamilyModel = new FamilyModel { AuthorizedAdults = "" }
            };
            window.ShowDialog();
            // The lists reload whether the family was saved or not.
            LoadLists();

            // The window fills in the new model's FamilyId; when it was cancelled, the ID stays
            // null and nothing matches.
            FamilyModel newFamily = FamilyList.FirstOrDefault(family => family.FamilyId != null && family.FamilyId == window.SelectedFamilyModel.FamilyId);
            if (newFamily != null)
            {
                // The parents' list is shown first, so the new family's attendance loads for the
                // right list.
                SelectedListType = ListType.Parents;
                SelectedFamilyModel = newFamily;
            }
        }

        public void ShowAddWorkerScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            FinalizeCheckInInfo();
            var window = new AddEditWorkerWindow
            {
                Owner = View,
                IsModifyingWorker = false,
                SelectedWorkerModel = new WorkerModel()
            };
            window.ShowDialog();
            LoadLists();

            // Works the same way as the family case: a cancelled window leaves WorkerId null, so
            // nothing is selected.
            WorkerModel newWorker = WorkerList.FirstOrDefault(worker => worker.WorkerId != null && worker.WorkerId == window.SelectedWorkerModel.WorkerId);
            if (newWorker != null)
            {
                SelectedListType = ListType.Workers;
                SelectedWorkerModel = newWorker;
            }
        }

        public void ShowChildrensList()
        {
            SelectedListType = ListType.Children;
        }

        /// <summary>
        /// The family window edits the listed model itself, so the lists are reloaded afterwards
        /// whether it was saved or cancelled.
        /// </summary>
        public void ShowEditFamilyScreen()
        {
            if (SelectedFamilyModel == null)
            {
                return;
            }
            // The window gets the selected model itself, not a copy.
            new AddEditFamilyWindow
            {
                Owner = View,
                IsModifyingFamily = true,
                SelectedFamilyModel = SelectedFamilyModel
            }.ShowDialog();
            LoadLists();
        }

        public void ShowEditWorkerScreen()
        {
            if (SelectedWorkerModel == null)
            {
                return;
            }
            new AddEditWorkerWindow
            {
                Owner = View,
                IsModifyingWorker = true,
                SelectedWorkerModel = SelectedWorkerModel
            }.ShowDialog();
            LoadLists();
        }

        public void ShowParentsList()
        {
            SelectedListType = ListType.Parents;
        }

        public void ShowSetupAttendanceDeletionScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            new SetUpAttendanceDeletionWindow { Owner = View }.ShowDialog();
            // LoadLists reselects the same IDs, and the family and worker setters skip their
            // attendance loads for models they already hold.
            LoadLists();
            // Reloads the calendars explicitly, so the deleted dates disappear for a selection
            // that did not change.
            LoadAttendance();
        }

        public void ShowSetUpCheckInTimesScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // No reload follows; GetCheckInTime reads the times from the database at every save.
            new SetUpCheckInTimesWindow { Owner = View }.ShowDialog();
        }

        public void ShowSetUpClassesScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            // Saves pending check-ins before classes can change, and LoadLists rebuilds
            // TodaysClassList afterwards.
            FinalizeCheckInInfo();
            new SetUpClassesWindow { Owner = View }.ShowDialog();
            LoadLists();
        }

        /// <summary>
        /// The database is checked and read again afterwards: the window's ListReloadRequired only
        /// tells of a new photo folder, while a restore or another computer name changes the data too.
        /// </summary>
        public void ShowSetupDatabaseOptionsScreen()
        {
            // Not guarded by the database flags, since this screen is where an unusable connection
            // is changed.
            FinalizeCheckInInfo();
            new SetUpDatabaseOptionsWindow { Owner = View }.ShowDialog();
            // Refreshes the availability and version flags, and DatabaseStatusText with them,
            // before anything is read.
            CheckDatabase();
            if (IsDatabaseAvailable && !IsDatabaseMismatched)
            {
                // Reads the settings and lists again, but does not run the automatic maintenance
                // as Initialize does.
                LoadSettings();
                LoadLists();
            }
        }

        public void ShowSetupEmailSettingsScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            new SetupEmailSettingsWindow { Owner = View }.ShowDialog();
        }

        public void ShowSetupInactiveDeletionScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            FinalizeCheckInInfo();
            new SetUpInactiveFamiliesWindow { Owner = View }.ShowDialog();
            LoadLists();
        }

        /// <summary>
        /// The options screen edits the settings that GlobalVariables holds, so they are read again.
        /// </summary>
        public void ShowSetupOptionsScreen()
        {
            if (!IsDatabaseAvailable || IsDatabaseMismatched)
            {
                return;
            }
            new SetUpOptionsWindow { Owner = View }.ShowDialog();
            // The settings are read again whether the options screen was saved or cancelled.
            LoadSettings();
        }

        public void ShowWorkersList()
        {
            SelectedListType = ListType.Workers;
        }

        public void UpdateMaxFamilyNameSize()
        {
            if (View != null)
            {
                // One third of the window width, never below 100: a width of 900 gives 300, and
                // 240 gives 100.
                MaxFamilyNameSize = Math.Max(100, View.ActualWidth / 3);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Changes an ID in each of the tables, in one transaction; the first table is the one the
        /// ID belongs to.
        /// </summary>
        private static bool ChangeId(IEnumerable<string> tables, string column, string oldId, string newId)
        {
            try
            {
                // The updates share one transaction; if any statement throws, Commit is never
                // reached and disposing the transaction rolls every table back.
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                using (DbContextTransaction transaction = dataContext.Database.BeginTransaction())
                {
                    foreach (string table in tables)
                    {
                        // Table and column names are put into the text, and the IDs are passed as
                        // parameters; for workers the statement is UPDATE [dbo].[Worker] SET
                        // [WorkerNum] = @newId WHERE [WorkerNum] = @oldId.
                        dataContext.Database.ExecuteSqlCommand(string.Format("UPDATE [dbo].[{0}] SET [{1}] = @newId WHERE [{1}] = @oldId", table, column),
                            new SqlParameter("@newId", newId), new SqlParameter("@oldId", oldId));
                    }
                    transaction.Commit();
                }
                // Returns true only after the commit; on false the caller leaves its model and
                // lists as they are.
                return true;
            }
            catch (Exception ex)
            {
                IxvotraMessageBox.ShowDialog("Unable to change the ID.\r\n\r\n" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble Saving", "", "", false, MessageType.Error);
                return false;
            }
        }

        /// <summary>
        /// Whether the database answers, and whether its Version row is the one this program's
        /// script creates.
        /// </summary>
        private void CheckDatabase()
        {
            // Starts with no error, so the version comparison below decides the result when the
            // query succeeds.
            var results = new DatabaseVersionCheckResults();
            try
            {
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    // The first Version row's value, or null when the table is empty, which counts
                    // as a mismatch.
                    results.DatabaseVersion = dataContext.Versions.Select(version => version.version1).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether connection, login or schema, marks the database as
                // unavailable, and its innermost message shown here goes into the status text.
                results.HasError = true;
                results.ErrorMessage = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
            }

            IsDatabaseAvailable = !results.HasError;
            // A mismatch is only reported for a database that answered; for example, a stored
            // version other than "1.0" sets it.
            IsDatabaseMismatched = IsDatabaseAvailable && results.DatabaseVersion != ExpectedDatabaseVersion;
            OnPropertyChanged("IsDatabaseAvailable");
            OnPropertyChanged("IsDatabaseMismatched");
            // Empty when the database is usable; otherwise the text names the connection error or
            // both version numbers.
            DatabaseStatusText = !IsDatabaseAvailable ? "Unable to connect to the database. " + results.ErrorMessage
                : IsDatabaseMismatched ? string.Format("The database version ({0}) does not match the version this program uses ({1}).", results.DatabaseVersion, ExpectedDatabaseVersion)
                : "";
        }

        /// <summary>
        /// Shows the parameters window with the choices of the report, then the report.
        /// </summary>
        private void DisplayReport(ReportChoice reportType, ReportParametersWindow parameters)
        {
            parameters.Owner = View;
            // Cancelling the parameters window shows no report.
            if (parameters.ShowDialog() != true)
            {
                return;
            }

            // -1 passes "no class" or "no program" to the viewer when nothing was chosen.
            var viewer = new ReportViewerWindow
            {
                Owner = View,
                ClassNumber = parameters.SelectedClass == null ? -1 : parameters.SelectedClass.ClassNum,
                FromDate = parameters.FromDate,
                GenderType = parameters.GenderType,
                IncludeInactive = parameters.IncludeInactive,
                NumVisitsThreshold = parameters.AttendanceNumber,
                PrintClassesOnSeparatePage = parameters.PrintClassesOnSeparatePage,
                ProgramId = parameters.SelectedProgram == null ? -1 : parameters.SelectedProgram.ProgramId,
                ReportName = parameters.ReportName,
                ReportStream = ReportViewerViewModel.GetReportStream(reportType),
                SortChildrenByLastName = parameters.SortChildrenByLastName,
                ToDate = parameters.ToDate
            };
            IndividualReportModel individual = parameters.SelectedIndividual;
            // An individual is used only when the window offered specific choices and one was
            // picked; a child's ID is kept as text and parsed into the number the viewer takes.
            if (parameters.DisplaySpecificChoices && individual != null)
            {
                switch (parameters.IndividualReportChoiceSelection)
                {
                    case IndividualReportChoice.Child:
                        viewer.ChildNum = int.Parse(individual.IndividualId);
                        break;
                    case IndividualReportChoice.Family:
                        viewer.FamilyNum = individual.IndividualId;
                        break;
                    case IndividualReportChoice.Worker:
                        viewer.WorkerNum = individual.IndividualId;
                        break;
                }
            }
            viewer.ShowDialog();
        }

        private static T FindNext<T>(List<T> list, T selected, bool isNewSearch, string searchText, Func<T, string> names) where T : class
        {
            // Find Next starts just after the selected entry; a selection that is not in the list
            // gives IndexOf -1, and the search starts at 0.
            int start = isNewSearch || selected == null ? 0 : list.IndexOf(selected) + 1;
            for (int i = 0; i < list.Count; i++)
            {
                // The modulo wraps around: with five entries and index 3 selected, entries 4, 0,
                // 1, 2 and 3 are tried. An empty list skips the loop and returns null.
                T item = list[(start + i) % list.Count];
                // Names are upper-cased before Contains, which compares ordinally, so searchText
                // is matched as given against the upper-cased names.
                if (names(item).ToUpperInvariant().Contains(searchText))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// The class that fits the child today, the placeholder when no class meets today, or null
        /// when none of today's classes fits.
        /// </summary>
        private Class FindClass(ChildModel child)
        {
            // An empty list, or one holding only the placeholder, gives its first entry: null or
            // the placeholder.
            if (!IsRealClass(TodaysClassList.FirstOrDefault()))
            {
                return TodaysClassList.FirstOrDefault();
            }
            // The first fitting class in TodaysClassList's ClassName order wins when more than one
            // fits.
            return TodaysClassList.FirstOrDefault(todaysClass => HelperFunctions.IsChildInClass(DateTime.Today, todaysClass, child.DateOfBirth, child.Gender, child.Grade));
        }

        /// <summary>
        /// The configured check-in time the present time falls in: the latest one at or before now,
        /// or now itself when none is.
        /// </summary>
        private static DateTime GetCheckInTime(IXVOTRAEntities dataContext)
        {
            DateTime now = DateTime.Now;
            // ToList brings the times into memory before TimeOfDay is taken. With slots at 9:00
            // and 11:00, a time of 10:30 gives today at 9:00, and 8:45 gives the present time.
            TimeSpan? checkInTime = dataContext.CheckInTimes.ToList().Select(time => time.CheckInTime1.TimeOfDay).Where(time => time <= now.TimeOfDay)
                .OrderByDescending(time => time).Cast<TimeSpan?>().FirstOrDefault();
            return checkInTime.HasValue ? DateTime.Today + checkInTime.Value : now;
        }

        private static string GetPhoneNumber(FamilyModel family, PhoneType phoneType)
        {
            // The ten slots pair each type with its number in slot order; slots one and two hold
            // the home and emergency numbers.
            var phones = new[]
            {
                new { Type = family.Phone1Type, Number = family.HomePhone },
                new { Type = family.Phone2Type, Number = family.EmergencyPhone },
                new { Type = family.Phone3Type, Number = family.Phone3Number },
                new { Type = family.Phone4Type, Number = family.Phone4Number },
                new { Type = family.Phone5Type, Number = family.Phone5Number },
                new { Type = family.Phone6Type, Number = family.Phone6Number },
                new { Type = family.Phone7Type, Number = family.Phone7Number },
                new { Type = family.Phone8Type, Number = family.Phone8Number },
                new { Type = family.Phone9Type, Number = family.Phone9Number },
                new { Type = family.Phone10Type, Number = family.Phone10Number }
            };
            // Returns an empty string, never null, so callers can compare it with "".
            return phones.Where(phone => phone.Type == phoneType && !string.IsNullOrWhiteSpace(phone.Number)).Select(phone => phone.Number).FirstOrDefault() ?? "";
        }

        private static bool IsClassHeldOn(Class heldClass, DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Sunday:
                    return heldClass.Sunday;
                case DayOfWeek.Monday:
                    return heldClass.Monday;
                case DayOfWeek.Tuesday:
                    return heldClass.Tuesday;
                case DayOfWeek.Wednesday:
                    return heldClass.Wednesday;
                case DayOfWeek.Thursday:
                    return heldClass.Thursday;
                case DayOfWeek.Friday:
                    return heldClass.Friday;
                // The default branch covers Saturday, the only day left.
                default:
                    return heldClass.Saturday;
            }
        }

        private static bool IsRealClass(Class checkInClass)
        {
            // The placeholder is recognized by its name, not by its ClassNum of -1.
            return checkInClass != null && checkInClass.ClassName != NoClassAvailable;
        }

        /// <summary>
        /// Nine months of check-in dates of the selected family, child or worker (by the list
        /// shown), then the calendars are refreshed.
        /// </summary>
        private void LoadAttendance()
        {
            // When today falls in month M, firstMonth is day 1 of month M-8, so the nine entries
            // run from M-8 through M.
            DateTime firstMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-8);
            var dates = new List<DateTime>();
            // Without a usable database the dates stay empty, but the months are still built so
            // the calendars have ranges.
            if (IsDatabaseAvailable && !IsDatabaseMismatched)
            {
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    if (SelectedListType == ListType.Parents && SelectedFamilyModel != null)
                    {
                        string familyId = SelectedFamilyModel.FamilyId;
                        dates = dataContext.FamilyCheckIns.Where(checkIn => checkIn.FamilyNum == familyId && checkIn.CheckInDate >= firstMonth).Select(checkIn => checkIn.CheckInDate).ToList();
                    }
                    else if (SelectedListType == ListType.Children && SelectedChildModel != null)
                    {
                        int childId = SelectedChildModel.ChildId;
                        dates = dataContext.ChildCheckIns.Where(checkIn => checkIn.ChildsNum == childId && checkIn.CheckInDate >= firstMonth).Select(checkIn => checkIn.CheckInDate).ToList();
                    }
                    else if (SelectedListType == ListType.Workers && SelectedWorkerModel != null)
                    {
                        string workerId = SelectedWorkerModel.WorkerId;
                        dates = dataContext.WorkerCheckIns.Where(checkIn => checkIn.WorkerNum == workerId && checkIn.CheckInDate >= firstMonth).Select(checkIn => checkIn.CheckInDate).ToList();
                    }
                }
            }

            // Each entry covers one month: MinDate is its first day, MaxDate its last day, and it
            // holds the dates falling in between.
            AttendanceList = Enumerable.Range(0, 9).Select(month => firstMonth.AddMonths(month)).Select(month => new AttendanceModel
            {
                AttendanceDates = dates.Where(date => date >= month && date < month.AddMonths(1)).ToList(),
                MaxDate = month.AddMonths(1).AddDays(-1),
                MinDate = month
            }).ToList();
            // View is null before the window is set, and then only the data is updated.
            if (View != null)
            {
                View.RefreshSelectedDates();
            }
        }

        /// <summary>
        /// The selected family's children, each with today's check-in or the class that fits, and
        /// the family's temporary badges.
        /// </summary>
        private void LoadFamilyCheckIn()
        {
            var childList = new List<ChildModel>();
            var badgeList = new List<TemporaryBadgeModel>();
            // Cleared before anything else, so a null family or an unusable database leaves no old
            // number behind.
            NotificationId = "";
            if (SelectedFamilyModel != null && IsDatabaseAvailable && !IsDatabaseMismatched)
            {
                // The guardians' badge comes first, followed by one per child in first-name order;
                // every badge starts with the yellow check mark.
                badgeList.Add(new TemporaryBadgeModel { CheckMarkImage = GlobalVariables.YellowCheckMark, Name = SelectedFamilyModel.FamilyName, Person = SelectedFamilyModel });
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    string familyId = SelectedFamilyModel.FamilyId;
                    DateTime today = DateTime.Today;
                    // Today's rows are matched by the FamilyNum stored on the check-in row.
                    List<Data.ChildCheckIn> todaysCheckIns = dataContext.ChildCheckIns.Where(checkIn => checkIn.FamilyNum == familyId && checkIn.CheckInDate == today).ToList();
                    foreach (Child child in dataContext.Children.Where(child => child.FamilyNum == familyId).OrderBy(child => child.FirstName).ToList())
                    {
                        ChildModel childModel = ToChildModel(child, SelectedFamilyModel.FamilyName);
                        // The fitting class is the default; a check-in row found below replaces
                        // it.
                        childModel.SelectedClass = FindClass(childModel);
                        Data.ChildCheckIn checkIn = todaysCheckIns.Where(childCheckIn => childCheckIn.ChildsNum == child.ChildNum).OrderByDescending(childCheckIn => childCheckIn.CheckInTime).FirstOrDefault();
                        if (checkIn != null)
                        {
                            childModel.CheckedIn = true;
                            childModel.CheckedOut = checkIn.CheckedOut;
                            childModel.CheckedOutBy = checkIn.CheckedOutBy;
                            // The matching object from TodaysClassList is preferred, so the
                            // selection is one of the offered items; otherwise the row's own Class
                            // is used, for example a class not held today.
                            childModel.SelectedClass = TodaysClassList.FirstOrDefault(todaysClass => todaysClass.ClassNum == checkIn.ClassNum) ?? checkIn.Class;
                        }
                        childList.Add(childModel);
                        badgeList.Add(new TemporaryBadgeModel { CheckMarkImage = GlobalVariables.YellowCheckMark, Name = childModel.FirstName, Person = childModel });
                    }
                }
                // Guardian 1's cell number is tried first, then Guardian 2's; when neither exists
                // the ID stays empty.
                NotificationId = GetPhoneNumber(SelectedFamilyModel, PhoneType.Guardian1Cell);
                if (NotificationId == "")
                {
                    NotificationId = GetPhoneNumber(SelectedFamilyModel, PhoneType.Guardian2Cell);
                }
            }
            // Assigned even when nothing was loaded, so the panel is emptied.
            CheckInChildList = childList;
            FamilyBadgeList = badgeList;
        }

        private static BitmapImage LoadImage(string fileName)
        {
            // A pack URI reads the image from the application's resources; Freeze makes it
            // read-only, so one instance can be shared across controls and threads.
            var image = new BitmapImage(new Uri("pack://application:,,,/Images/" + fileName));
            image.Freeze();
            return image;
        }

        /// <summary>
        /// The settings row into GlobalVariables; returns the row for the automatic maintenance.
        /// </summary>
        private AppSettingsChildCheckIn LoadSettings()
        {
            AppSettingsChildCheckIn settings;
            using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Only the first settings row is read.
                settings = dataContext.AppSettingsChildCheckIns.FirstOrDefault();
            }
            if (settings == null)
            {
                // With no settings row, GlobalVariables keeps its earlier values and the
                // maintenance is skipped.
                return null;
            }

            GlobalVariables.BirthdayReminderDays = settings.BirthdayReminderDays;
            GlobalVariables.DefaultAreaCode = settings.DefaultAreaCode;
            GlobalVariables.DisplayBirthdayReminders = settings.DisplayBirthdayReminders;
            GlobalVariables.IncludeInactiveForBirthdayReminders = settings.IncludeInactiveForBirthdayReminders;
            // A null or empty logo blob gives no organization logo.
            GlobalVariables.OrganizationLogo = settings.Logo == null || settings.Logo.Length == 0 ? null : ImageHelper.GetImageFromBinary(settings.Logo);
            GlobalVariables.PermanentBadgePrinter = settings.PermanentBadgePrinter;
            GlobalVariables.PrintBarcode = settings.PrintBarcode;
            GlobalVariables.PrintChildsPhoto = settings.PrintChildsPhoto;
            GlobalVariables.TemporaryBadgePrinter = settings.TemporaryBadgePrinter;
            // Set through the property, so the bound check-out controls are updated.
            CheckOutChildrenAndWorkers = settings.CheckOutChildrenAndWorkers;
            return settings;
        }

        private void LoadWorkerCheckIn()
        {
            var badgeList = new List<TemporaryBadgeModel>();
            if (SelectedWorkerModel != null && IsDatabaseAvailable && !IsDatabaseMismatched)
            {
                using (var dataContext = new IXVOTRAEntities(GlobalVariables.ConnectionString))
                {
                    string workerId = SelectedWorkerModel.WorkerId;
                    DateTime today = DateTime.Today;
                    WorkerCheckIn checkIn = dataContext.WorkerCheckIns.Where(workerCheckIn => workerCheckIn.WorkerNum == workerId && workerCheckIn.CheckInDate == today)
                        .OrderByDescending(workerCheckIn => workerCheckIn.CheckInTime).FirstOrDefault();
                    // The flags follow today's latest row; with no row, both are false.
                    SelectedWorkerModel.CheckedIn = checkIn != null;
                    SelectedWorkerModel.CheckedOut = checkIn != null && checkIn.CheckedOut;
                }
                // The badge is built even when the database query found no row.
                badgeList.Add(new TemporaryBadgeModel { CheckMarkImage = GlobalVariables.YellowCheckMark, Name = SelectedWorkerModel.WorkersName, Person = SelectedWorkerModel });
            }
            WorkerBadgeList = badgeList;
        }

        private void PrintTemporaryBadges(List<TemporaryBadgeModel> badges)
        {
            // An empty list does nothing, so no print dialog is shown.
            if (badges.Count == 0)
            {
                return;
            }
            var section = new Section();
            foreach (TemporaryBadgeModel badge in badges)
            {
                IBadge badgeControl;
                // The type of Person decides the badge: a family gets the guardians' badge, a
                // child the child badge, and anything else is treated as a worker.
                if (badge.Person is FamilyModel)
                {
                    // The guardians' badge lists the children checked in at print time.
                    badgeControl = new TemporaryParentBadge { BadgeFamilyModel = (FamilyModel)badge.Person, ChildList = CheckInChildList.Where(child => child.CheckedIn).ToList() };
                }
                else if (badge.Person is ChildModel)
                {
                    badgeControl = new TemporaryChildBadge
                    {
                        BadgeChildModel = (ChildModel)badge.Person,
                        BadgeFamilyModel = SelectedFamilyModel,
                        ChildList = new List<ChildModel> { (ChildModel)badge.Person },
                        NotificationId = NotificationId
                    };
                }
                else
                {
                    badgeControl = new TemporaryWorkerBadge { BadgeWorkerModel = (WorkerModel)badge.Person };
                }
                // Each badge's printable element goes into its own block of one section, which is
                // printed as one job.
                section.Blocks.Add(new BlockUIContainer(badgeControl.UIElementToPrint));
            }
            // A print that fails or is cancelled leaves the badges' check marks yellow.
            if (!PrintingHelper.PrintTemporaryBadges(section))
            {
                return;
            }
            foreach (TemporaryBadgeModel badge in badges)
            {
                // Green marks which badges have been printed in the panel.
                badge.CheckMarkImage = GlobalVariables.GreenCheckMark;
            }
        }

        /// <summary>
        /// Asks for a new ID; null when cancelled, left unchanged or too long for the database.
        /// </summary>
        private string PromptForNewId(string title, string prompt, string oldId)
        {
            var window = new InputPromptWindow { Owner = View, Title = title, Prompt = prompt, Value = oldId };
            if (window.ShowDialog() != true)
            {
                return null;
            }
            // The entry is trimmed and upper-cased, the same way scanned IDs are treated.
            string newId = window.Value.Trim().ToUpperInvariant();
            // IDs longer than 20 characters are refused with a message, before anything reaches
            // the database.
            if (newId.Length > 20)
            {
                IxvotraMessageBox.ShowDialog("An ID can be at most 20 characters long.", "ID Too Long", "", "", false, MessageType.Error);
                return null;
            }
            // An empty entry or the unchanged ID gives null, so the caller changes nothing.
            return newId == "" || newId == oldId ? null : newId;
        }

        /// <summary>
        /// The automatic maintenance the settings ask for: old check-ins deleted, families and
        /// workers marked inactive, inactive ones deleted (with their photos when asked).
        /// </summary>
        private static void RunMaintenance(AppSettingsChildCheckIn settings)
        {
            // With no settings row, nothing is deleted or deactivated.
            if (settings == null)
            {
                return;
            }
            try
            {
                if (settings.AutoDeleteCheckInRecords)
                {
                    // The helpers are called directly with a null sender and a DoWorkEventArgs
                    // that carries the cutoff date worked out from the number of weeks, so they
                    // run on this thread.
                    MaintenanceHelper.DeleteAttendanceRecords(null, new DoWorkEventArgs(MaintenanceHelper.CalculateDate(settings.NumWeeksRetainCheckIns)));
                }
                if (settings.AutoSetInactive)
                {
                    MaintenanceHelper.DeactivateFamiliesAndWorkers(null, new DoWorkEventArgs(MaintenanceHelper.CalculateDate(settings.NumWeeksMissingForInactive)));
                }
                if (settings.AutoDeleteInactiveFamilies)
                {
                    // The static DeletePhoto flag is set before the deletion, which uses it to
                    // decide whether photos go too.
                    MaintenanceHelper.DeletePhoto = settings.AutoDeletePhotos;
                    MaintenanceHelper.DeleteInactiveFamiliesAndWorkers(null, new DoWorkEventArgs(MaintenanceHelper.CalculateDate(settings.NumberOfWeeksInactiveBeforeDeletion)));
                }
            }
            catch (Exception ex)
            {
                // A failure ends the maintenance: the steps after the one that threw are skipped,
                // and one message is shown.
                IxvotraMessageBox.ShowDialog("Unable to complete the automatic maintenance.\r\n\r\n" + (ex.InnerException == null ? ex.Message : ex.InnerException.Message), "Trouble with Maintenance", "", "", false, MessageType.Error);
            }
        }

        private static ChildModel ToChildModel(Child child, string familyName)
        {
            // Grade and gender are stored as numbers and cast to their enums; ToBePrinted becomes
            // NeedsBadgePrinted.
            return new ChildModel
            {
                ChildId = child.ChildNum,
                DateOfBirth = child.DOB,
                FamilyName = familyName,
                FamilyNum = child.FamilyNum,
                FirstName = child.FirstName,
                Gender = (GenderType)child.Gender,
                Grade = (GradeType)child.Grade,
                HasAdhd = child.HasAdhd,
                HasAllergy = child.HasAllergy,
                HasAsthma = child.HasAsthma,
                HasAutism = child.HasAutism,
                HasCornAllergy = child.HasCornAllergy,
                HasDiabetes = child.HasDiabetes,
                HasEggAllergy = child.HasEggAllergy,
                HasFishAllergy = child.HasFishAllergy,
                HasFruitAllergy = child.HasFruitAllergy,
                HasGarlicAllergy = child.HasGarlicAllergy,
                HasHearingLoss = child.HasHearingLoss,
                HasLatexAllergy = child.HasLatexAllergy,
                HasMilkAllergy = child.HasMilkAllergy,
                HasOatAllergy = child.HasOatAllergy,
                HasOtherAllergy = child.HasOtherAllergy,
                HasOtherSpecialNeed = child.HasOtherSpecialNeed,
                HasPeanutAllergy = child.HasPeanutAllergy,
                HasShellfishAllergy = child.HasShellfishAllergy,
                HasSoyAllergy = child.HasSoyAllergy,
                HasSpeechImpairment = child.HasSpeechImpairment,
                HasTreeNutAllergy = child.HasTreeNutAllergy,
                HasVisionImpairment = child.HasVisionImpairment,
                HasWheatAllergy = child.HasWheatAllergy,
                LastName = child.LastName,
                NeedsBadgePrinted = child.ToBePrinted,
                OtherAllergy = child.OtherAllergy,
                OtherSpecialNeed = child.OtherSpecialNeed,
                PicturePath = child.Picture
            };
        }

        /// <summary>
        /// The phone types are set before the numbers, names and relationships: their setters clear
        /// those.
        /// </summary>
        private static FamilyModel ToFamilyModel(Family family)
        {
            var familyModel = new FamilyModel
            {
                FamilyId = family.FamilyNum,
                Phone1Type = (PhoneType)family.Phone1Type,
                Phone2Type = (PhoneType)family.Phone2Type,
                Phone3Type = (PhoneType)family.Phone3Type,
                Phone4Type = (PhoneType)family.Phone4Type,
                Phone5Type = (PhoneType)family.Phone5Type,
                Phone6Type = (PhoneType)family.Phone6Type,
                Phone7Type = (PhoneType)family.Phone7Type,
                Phone8Type = (PhoneType)family.Phone8Type,
                Phone9Type = (PhoneType)family.Phone9Type,
                Phone10Type = (PhoneType)family.Phone10Type
            };
            familyModel.Address = family.Address;
            // A null AuthorizedAdults value becomes an empty string.
            familyModel.AuthorizedAdults = family.AuthorizedAdults ?? "";
            familyModel.CellPhone = family.CellPhone;
            // First names in order, joined with commas, for example "Ann, Ben"; Search matches
            // against this text.
            familyModel.ChildrensNames = string.Join(", ", family.Children.OrderBy(child => child.FirstName).Select(child => child.FirstName));
            familyModel.City = family.City;
            familyModel.EmailAddress = family.EmailAddress;
            familyModel.EmergencyPhone = family.EmergencyPhone;
            familyModel.FamilyName = family.FamilyName;
            familyModel.Guardian2LastName = family.Guardian2LastName;
            familyModel.HomePhone = family.HomePhone;
            familyModel.IsInactive = family.InactiveCCI;
            // A blank parent picture path marks the photo as missing.
            familyModel.MissingPhoto = string.IsNullOrWhiteSpace(family.ParentsPicture);
            familyModel.Name1 = family.Name1;
            familyModel.Name2 = family.Name2;
            familyModel.ParentsPicturePath = family.ParentsPicture;
            familyModel.Phone2Name = family.Phone2Name;
            familyModel.Phone3Name = family.Phone3Name;
            familyModel.Phone4Name = family.Phone4Name;
            familyModel.Phone5Name = family.Phone5Name;
            familyModel.Phone6Name = family.Phone6Name;
            familyModel.Phone7Name = family.Phone7Name;
            familyModel.Phone8Name = family.Phone8Name;
            familyModel.Phone9Name = family.Phone9Name;
            familyModel.Phone10Name = family.Phone10Name;
            familyModel.Phone3Number = family.Phone3Number;
            familyModel.Phone4Number = family.Phone4Number;
            familyModel.Phone5Number = family.Phone5Number;
            familyModel.Phone6Number = family.Phone6Number;
            familyModel.Phone7Number = family.Phone7Number;
            familyModel.Phone8Number = family.Phone8Number;
            familyModel.Phone9Number = family.Phone9Number;
            familyModel.Phone10Number = family.Phone10Number;
            familyModel.Phone2Relationship = family.Phone2Relationship;
            familyModel.Phone3Relationship = family.Phone3Relationship;
            familyModel.Phone4Relationship = family.Phone4Relationship;
            familyModel.Phone5Relationship = family.Phone5Relationship;
            familyModel.Phone6Relationship = family.Phone6Relationship;
            familyModel.Phone7Relationship = family.Phone7Relationship;
            familyModel.Phone8Relationship = family.Phone8Relationship;
            familyModel.Phone9Relationship = family.Phone9Relationship;
            familyModel.Phone10Relationship = family.Phone10Relationship;
            familyModel.State = family.State;
            familyModel.ToBePrinted = family.ToBePrinted;
            familyModel.ZipCode = family.ZipCode;
            return familyModel;
        }

        private static WorkerModel ToWorkerModel(Worker worker, string className)
        {
            // SecondaryPhone is mapped to CellPhone and Phone to HomePhone; a null class name
            // becomes an empty DefaultClass.
            return new WorkerModel
            {
                Address = worker.Address,
                CellPhone = worker.SecondaryPhone,
                City = worker.City,
                DefaultClass = className ?? "",
                DefaultClassNum = worker.ClassNum,
                EmailAddress = worker.EmailAddress,
                FirstName = worker.FirstName,
                HomePhone = worker.Phone,
                IsInactive = worker.Inactive,
                LastName = worker.LastName,
                MissingPhoto = string.IsNullOrWhiteSpace(worker.WorkersPicture),
                State = worker.State,
                ToBePrinted = worker.ToBePrinted,
                WorkerId = worker.WorkerNum,
                WorkersPicturePath = worker.WorkersPicture,
                ZipCode = worker.ZipCode
            };
        }

        #endregion
    }
}
