/*
 * Collects the choices a user makes before a report runs. It restores them from the single row of
 * check-in app settings and writes them back when the user confirms. Initialize must run first: it
 * fills ProgramList and selects its "All Programs" entry, which loads the class list. Setting
 * ReportType then restores that report's saved values through LoadSettings. Several setters
 * cascade: choosing a program rebuilds the class list and resets the class, and changing the
 * individual-list kind, its visibility or the inactive filter reloads the individual list.
 * SaveSettings validates first and writes only the fields that belong to the current report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using ChildCheckIn.Data;
using ChildCheckIn.Models;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model for the report parameters view. The caller sets the Show... flags (and, where
    /// named, IndividualReportChoiceSelection and TimesText) and ReportType, shows the window, and
    /// after it returns true hands the choices to ReportViewerWindow together with
    /// ReportViewerViewModel.GetReportStream(report) and ReportName. Per ReportChoice:
    /// <list type="bullet">
    /// <item>AttendanceReport: ShowDates, ShowProgramList, ShowClassList, ShowAgeRange,
    /// ShowClassGenderChoices, ShowNameSortingChoice, ShowSeparatePageChoice; forward FromDate, ToDate,
    /// ProgramId (SelectedProgram.ProgramId), ClassNumber (SelectedClass.ClassNum), GenderType,
    /// SortChildrenByLastName, PrintClassesOnSeparatePage.</item>
    /// <item>AttendanceChartReport: ShowDates, ShowProgramList, ShowClassList, ShowClassGenderChoices;
    /// forward FromDate, ToDate, ProgramId, ClassNumber, GenderType.</item>
    /// <item>AttendanceRollBookReport: ShowDates, ShowProgramList, ShowClassList, ShowAgeRange,
    /// ShowClassGenderChoices, ShowNameSortingChoice, ShowSeparatePageChoice; forward as the
    /// attendance report.</item>
    /// <item>ChildReport: ShowIndividualListChoice (IndividualReportChoiceSelection = Child),
    /// ShowClassGenderChoices, ShowGroupByChoices, ShowIncludeInactiveChoice, ShowNameSortingChoice;
    /// forward ChildNum (SelectedIndividual.IndividualId when DisplaySpecificChoices), GenderType,
    /// IncludeInactive, SortChildrenByLastName. The group-by choice is read from the saved settings.</item>
    /// <item>FamilyReport: ShowIndividualListChoice (Family), ShowIncludeInactiveChoice,
    /// ShowNameSortingChoice; forward FamilyNum (when DisplaySpecificChoices), IncludeInactive,
    /// SortChildrenByLastName.</item>
    /// <item>InactiveReport: no flags; forward SortChildrenByLastName.</item>
    /// <item>MissingPhotoReport: ShowNumAttendanceChoices (TimesText "weeks"), ShowProgramList,
    /// ShowClassList; forward NumVisitsThreshold (AttendanceNumber, the weeks), ProgramId,
    /// ClassNumber.</item>
    /// <item>VisitorReport: ShowDates, ShowNumAttendanceChoices (TimesText "times or fewer"),
    /// ShowProgramList, ShowClassList, ShowClassGenderChoices; forward FromDate, ToDate,
    /// NumVisitsThreshold (AttendanceNumber), ProgramId, ClassNumber, GenderType.</item>
    /// <item>WorkerReport: ShowIndividualListChoice (Worker), ShowIncludeInactiveChoice,
    /// ShowNameSortingChoice; forward WorkerNum (when DisplaySpecificChoices), IncludeInactive,
    /// SortChildrenByLastName.</item>
    /// </list>
    /// IsWorkerChoiceAvailable offers a Families / Workers choice beside the individual list; none of
    /// the nine reports sets it.
    /// </summary>
    public class ReportParametersViewModel : BindableClassBase
    {
        /// <summary>
        /// Starts at 4 until LoadSettings reads a saved count for the Visitor or Missing Photo
        /// report; other reports keep this value.
        /// </summary>
        private int _attendanceNumber = 4;
        private List<Class> _classList = new List<Class>();
        /// <summary>
        /// FromDate and ToDate hold the user's own dates for the specific-date mode and start at
        /// today until saved dates load.
        /// </summary>
        private DateTime _fromDate = DateTime.Today;
        /// <summary>
        /// FromDatePredefined and ToDatePredefined are worked out from SelectedDateRangeChoice each
        /// time it is set; they are shown but never saved.
        /// </summary>
        private DateTime _fromDatePredefined;
        private ClassGenderType _genderType = ClassGenderType.Both;
        private bool _includeInactive;
        private IndividualReportChoice _individualReportChoiceSelection;
        private List<IndividualReportModel> _individualList = new List<IndividualReportModel>();
        private bool _isWorkerChoiceAvailable;
        private bool _printClassesOnSeparatePage;
        private List<Program> _programList = new List<Program>();
        private ReportChoice _reportType;
        private Class _selectedClass;
        private DateRangeChoice _selectedDateRangeChoice;
        /// <summary>
        /// The predefined range mode is the default when no saved mode has been loaded.
        /// </summary>
        private DateRangeType _selectedDateRangeType = DateRangeType.Predefined;
        private GroupByChoice _selectedGroupByChoice;
        private IndividualReportModel _selectedIndividual;
        private Program _selectedProgram;
        private bool _showAgeRange;
        private bool _showClassGenderChoices;
        private bool _showClassList;
        private bool _showDates;
        private bool _showGroupByChoices;
        private bool _showIncludeInactiveChoice;
        private bool _showIndividualListChoice;
        private bool _showNameSortingChoice;
        private bool _showNumAttendanceChoices;
        private bool _showProgramList;
        private bool _showSeparatePageChoice;
        private bool _sortChildrenByLastName;
        private string _timesText;
        private DateTime _toDate = DateTime.Today;
        private DateTime _toDatePredefined;

        /// <summary>
        /// The "All" entries of the program and class lists carry the id -1, which LoadClassList
        /// and AgeRangeText treat as "no filter".
        /// </summary>
        private const string AllClassesText = "All Classes";
        private const string AllProgramsText = "All Programs";
        /// <summary>
        /// Indexed by the integer value of IndividualReportChoice in LoadIndividualList, so the
        /// order of these texts must follow that enum's values.
        /// </summary>
        private static readonly string[] AllIndividualsTexts = { "All Children", "All Families", "All Workers" };

        #region Properties

        /// <summary>
        /// The number of times (Visitor report) or weeks (Missing Photo report) the report counts.
        /// </summary>
        public int AttendanceNumber
        {
            get { return _attendanceNumber; }
            set
            {
                _attendanceNumber = value;
                OnPropertyChanged("AttendanceNumber");
            }
        }

        /// <summary>
        /// The age or grade range of the selected class, shown when ShowAgeRange is set.
        /// </summary>
        public string AgeRangeText
        {
            get
            {
                // A null class or the "All Classes" entry (ClassNum -1) has no single range, so
                // the text is empty.
                if (SelectedClass == null || SelectedClass.ClassNum == -1)
                    return "";
                // Grade classes cast FromAge and ToAge to GradeType, so the enum names are shown.
                // Age classes show the numbers with the AgeType name as unit, e.g. FromAge 3,
                // ToAge 5 gives "Ages 3 to 5" followed by that unit's name.
                return SelectedClass.RangeType == (short)ClassRangeType.Grade
                    ? string.Format("Grades {0} to {1}", (GradeType)SelectedClass.FromAge, (GradeType)SelectedClass.ToAge)
                    : string.Format("Ages {0} to {1} {2}", SelectedClass.FromAge, SelectedClass.ToAge, (ClassAgeType)SelectedClass.AgeType);
            }
        }

        public List<Class> ClassList
        {
            get { return _classList; }
            set
            {
                _classList = value;
                OnPropertyChanged("ClassList");
            }
        }

        public List<KeyValuePair<DateRangeChoice, string>> DateRangeChoices
        {
            // Builds a new list on every read from the DateRangeChoice values, in the order
            // Enum.GetValues returns them.
            get { return Choices<DateRangeChoice>(); }
        }

        /// <summary>
        /// True when one individual, not the "All" entry, is chosen in the individual list.
        /// </summary>
        public bool DisplaySpecificChoices
        {
            // The "All" entry built in LoadIndividualList has a null IndividualId, so it yields
            // false, and so does an empty selection.
            get { return SelectedIndividual != null && SelectedIndividual.IndividualId != null; }
        }

        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        public DateTime FromDatePredefined
        {
            get { return _fromDatePredefined; }
            set
            {
                _fromDatePredefined = value;
                OnPropertyChanged("FromDatePredefined");
            }
        }

        public ClassGenderType GenderType
        {
            get { return _genderType; }
            set
            {
                _genderType = value;
                OnPropertyChanged("GenderType");
            }
        }

        public List<KeyValuePair<ClassGenderType, string>> GenderTypes
        {
            get { return Choices<ClassGenderType>(); }
        }

        public List<KeyValuePair<GroupByChoice, string>> GroupByChoices
        {
            get { return Choices<GroupByChoice>(); }
        }

        public bool IncludeInactive
        {
            get { return _includeInactive; }
            set
            {
                // Returning on an unchanged value avoids reloading the individual list from the
                // database for nothing. A real change reloads it, because the list's query filters
                // on this flag.
                if (_includeInactive == value) return;
                _includeInactive = value;
                OnPropertyChanged("IncludeInactive");
                LoadIndividualList();
            }
        }

        /// <summary>
        /// The children, families or workers of the individual list, after its "All" entry.
        /// </summary>
        public List<IndividualReportModel> IndividualList
        {
            get { return _individualList; }
            set
            {
                _individualList = value;
                OnPropertyChanged("IndividualList");
            }
        }

        public IndividualReportChoice IndividualReportChoiceSelection
        {
            get { return _individualReportChoiceSelection; }
            set
            {
                // An unchanged kind returns early. A change also notifies IsFamilyChoice and
                // IsWorkerChoice, because both are read from this value, and it reloads the list
                // with the new kind.
                if (_individualReportChoiceSelection == value) return;
                _individualReportChoiceSelection = value;
                OnPropertyChanged("IndividualReportChoiceSelection");
                OnPropertyChanged("IsFamilyChoice");
                OnPropertyChanged("IsWorkerChoice");
                LoadIndividualList();
            }
        }

        public bool IsFamilyChoice
        {
            get { return IndividualReportChoiceSelection == IndividualReportChoice.Family; }
            // Only true acts; false is ignored. Clearing one option therefore leaves the kind to
            // whichever option is set true. IsWorkerChoice and the two date-range flags follow the
            // same rule.
            set { if (value) IndividualReportChoiceSelection = IndividualReportChoice.Family; }
        }

        public bool IsPredefinedDateRange
        {
            get { return SelectedDateRangeType == DateRangeType.Predefined; }
            set { if (value) SelectedDateRangeType = DateRangeType.Predefined; }
        }

        public bool IsSpecificDateRange
        {
            get { return SelectedDateRangeType == DateRangeType.SpecificDates; }
            set { if (value) SelectedDateRangeType = DateRangeType.SpecificDates; }
        }

        public bool IsWorkerChoice
        {
            get { return IndividualReportChoiceSelection == IndividualReportChoice.Worker; }
            set { if (value) IndividualReportChoiceSelection = IndividualReportChoice.Worker; }
        }

        public bool IsWorkerChoiceAvailable
        {
            get { return _isWorkerChoiceAvailable; }
            set
            {
                _isWorkerChoiceAvailable = value;
                OnPropertyChanged("IsWorkerChoiceAvailable");
            }
        }

        public bool PrintClassesOnSeparatePage
        {
            get { return _printClassesOnSeparatePage; }
            set
            {
                _printClassesOnSeparatePage = value;
                OnPropertyChanged("PrintClassesOnSeparatePage");
            }
        }

        public List<Program> ProgramList
        {
            get { return _programList; }
            set
            {
                _programList = value;
                OnPropertyChanged("ProgramList");
            }
        }

        /// <summary>
        /// The report's name made from its ReportChoice, e.g. "Attendance Roll Book Report".
        /// </summary>
        public string ReportName
        {
            // The pattern puts a space before every capital letter that does not start a word,
            // e.g. VisitorReport becomes "Visitor Report".
            get { return Regex.Replace(_reportType.ToString(), "\\B([A-Z])", " $1"); }
        }

        /// <summary>
        /// Set by the caller after Initialize; setting it loads that report's saved choices.
        /// </summary>
        public ReportChoice ReportType
        {
            get { return _reportType; }
            set
            {
                // There is no equality check, so assigning the same report again still reloads its
                // saved settings and overwrites unsaved edits.
                _reportType = value;
                OnPropertyChanged("ReportType");
                OnPropertyChanged("ReportName");
                LoadSettings();
            }
        }

        public Class SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                _selectedClass = value;
                OnPropertyChanged("SelectedClass");
                // AgeRangeText is read from the selected class, so it is refreshed with every
                // class change.
                OnPropertyChanged("AgeRangeText");
            }
        }

        public DateRangeChoice SelectedDateRangeChoice
        {
            get { return _selectedDateRangeChoice; }
            set
            {
                _selectedDateRangeChoice = value;
                OnPropertyChanged("SelectedDateRangeChoice");

                // The predefined dates are worked out from today's date each time a range choice
                // is set, so the same saved choice gives different dates on different days.
                DateTime fromDate, toDate;
                HelperFunctions.GetDateRange(value, DateTime.Today, out fromDate, out toDate);
                FromDatePredefined = fromDate;
                ToDatePredefined = toDate;
            }
        }

        public DateRangeType SelectedDateRangeType
        {
            get { return _selectedDateRangeType; }
            set
            {
                // Both Is... flags are derived from this value, so both are notified and either
                // option in the view stays in step.
                _selectedDateRangeType = value;
                OnPropertyChanged("SelectedDateRangeType");
                OnPropertyChanged("IsPredefinedDateRange");
                OnPropertyChanged("IsSpecificDateRange");
            }
        }

        public GroupByChoice SelectedGroupByChoice
        {
            get { return _selectedGroupByChoice; }
            set
            {
                _selectedGroupByChoice = value;
                OnPropertyChanged("SelectedGroupByChoice");
            }
        }

        public IndividualReportModel SelectedIndividual
        {
            get { return _selectedIndividual; }
            set
            {
                _selectedIndividual = value;
                OnPropertyChanged("SelectedIndividual");
                // DisplaySpecificChoices depends only on the selected individual's id, so it is
                // refreshed here.
                OnPropertyChanged("DisplaySpecificChoices");
            }
        }

        public Program SelectedProgram
        {
            get { return _selectedProgram; }
            set
            {
                _selectedProgram = value;
                OnPropertyChanged("SelectedProgram");
                // Every program change rebuilds the class list and resets the class to "All
                // Classes". A class chosen before a program change is lost.
                LoadClassList();
            }
        }

        public bool ShowAgeRange
        {
            get { return _showAgeRange; }
            set
            {
                _showAgeRange = value;
                OnPropertyChanged("ShowAgeRange");
            }
        }

        public bool ShowClassGenderChoices
        {
            get { return _showClassGenderChoices; }
            set
            {
                _showClassGenderChoices = value;
                OnPropertyChanged("ShowClassGenderChoices");
            }
        }

        public bool ShowClassList
        {
            get { return _showClassList; }
            set
            {
                _showClassList = value;
                OnPropertyChanged("ShowClassList");
            }
        }

        public bool ShowDates
        {
            get { return _showDates; }
            set
            {
                _showDates = value;
                OnPropertyChanged("ShowDates");
            }
        }

        public bool ShowGroupByChoices
        {
            get { return _showGroupByChoices; }
            set
            {
                _showGroupByChoices = value;
                OnPropertyChanged("ShowGroupByChoices");
            }
        }

        public bool ShowIncludeInactiveChoice
        {
            get { return _showIncludeInactiveChoice; }
            set
            {
                _showIncludeInactiveChoice = value;
                OnPropertyChanged("ShowIncludeInactiveChoice");
            }
        }

        /// <summary>
        /// Setting it loads the individual list, which is only loaded while it is shown.
        /// </summary>
        public bool ShowIndividualListChoice
        {
            get { return _showIndividualListChoice; }
            set
            {
                _showIndividualListChoice = value;
                OnPropertyChanged("ShowIndividualListChoice");
                // Setting it to false also calls the loader, which returns early and leaves the
                // previous list in place.
                LoadIndividualList();
            }
        }

        public bool ShowNameSortingChoice
        {
            get { return _showNameSortingChoice; }
            set
            {
                _showNameSortingChoice = value;
                OnPropertyChanged("ShowNameSortingChoice");
            }
        }

        public bool ShowNumAttendanceChoices
        {
            get { return _showNumAttendanceChoices; }
            set
            {
                _showNumAttendanceChoices = value;
                OnPropertyChanged("ShowNumAttendanceChoices");
            }
        }

        public bool ShowProgramList
        {
            get { return _showProgramList; }
            set
            {
                _showProgramList = value;
                OnPropertyChanged("ShowProgramList");
            }
        }

        public bool ShowSeparatePageChoice
        {
            get { return _showSeparatePageChoice; }
            set
            {
                _showSeparatePageChoice = value;
                OnPropertyChanged("ShowSeparatePageChoice");
            }
        }

        public bool SortChildrenByLastName
        {
            get { return _sortChildrenByLastName; }
            set
            {
                _sortChildrenByLastName = value;
                OnPropertyChanged("SortChildrenByLastName");
            }
        }

        /// <summary>
        /// The words after the attendance number, e.g. "weeks" or "times or fewer".
        /// </summary>
        public string TimesText
        {
            get { return _timesText; }
            set
            {
                _timesText = value;
                OnPropertyChanged("TimesText");
            }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                OnPropertyChanged("ToDate");
            }
        }

        public DateTime ToDatePredefined
        {
            get { return _toDatePredefined; }
            set
            {
                _toDatePredefined = value;
                OnPropertyChanged("ToDatePredefined");
            }
        }

        /// <summary>
        /// Window view
        /// </summary>
        public Window View { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Loads the program and class lists; the report's own choices load when ReportType is set.
        /// </summary>
        public void Initialize()
        {
            // Setting the choice here fills the predefined dates before any report's saved choice
            // replaces them.
            SelectedDateRangeChoice = DateRangeChoice.LastWeek;

            // The "All Programs" entry is placed first with id -1, so index 0 is always that
            // entry, and LoadClassList reads -1 as "every program".
            var programList = new List<Program> { new Program { ProgramName = AllProgramsText, ProgramId = -1 } };
            // ToList runs the query while the context is open; the context is disposed when the
            // using block ends, and the list stays usable after that.
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                programList.AddRange(dc.Programs.OrderBy(program => program.ProgramName).ToList());
            }
            ProgramList = programList;
            // Selecting the first entry triggers LoadClassList, so ClassList holds every active
            // class before ReportType is set and LoadDateAndClassChoices looks up the saved class.
            SelectedProgram = ProgramList[0];
        }

        /// <summary>
        /// Checks the choices and saves them to the report's settings; false keeps the window open.
        /// </summary>
        public bool SaveSettings()
        {
            // Dates are checked only when shown and typed by the user, because predefined ranges
            // are computed. Equal dates pass, e.g. From and To both today.
            if (ShowDates && SelectedDateRangeType == DateRangeType.SpecificDates && FromDate > ToDate)
            {
                IxvotraMessageBox.ShowDialog("The 'From' date must not be after the 'To' date.", ReportName);
                return false;
            }
            // Zero or a negative count is refused while the number box is shown. For reports that
            // hide it, the value is neither checked nor saved.
            if (ShowNumAttendanceChoices && AttendanceNumber < 1)
            {
                IxvotraMessageBox.ShowDialog("Please enter a number of at least 1.", ReportName);
                return false;
            }

            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Only the first settings row is used. With no row, nothing is stored, but true is
                // returned so the report still runs with the current choices.
                var settings = dc.AppSettingsChildCheckIns.FirstOrDefault();
                if (settings == null)
                    return true;

                // The shared flags are written only when their choice is shown, so a report
                // without the choice leaves the stored value unchanged.
                if (ShowNameSortingChoice)
                    settings.SortChildrenByLastNameOnReports = SortChildrenByLastName;
                if (ShowSeparatePageChoice)
                    settings.PrintClassesOnSeparatePage = PrintClassesOnSeparatePage;

                // Reports without a case here (Family, Worker, Inactive) save only the shared
                // flags above.
                switch (ReportType)
                {
                    // The three attendance reports share one set of stored fields, so choices
                    // saved from one appear in the others.
                    case ReportChoice.AttendanceReport:
                    case ReportChoice.AttendanceChartReport:
                    case ReportChoice.AttendanceRollBookReport:
                        settings.AttendanceReportFromDate = FromDate;
                        settings.AttendanceReportToDate = ToDate;
                        settings.AttendanceReportDateRangeType = (int)SelectedDateRangeType;
                        settings.AttendanceReportPredefinedDateRangeChoice = (int)SelectedDateRangeChoice;
                        settings.AttendanceReportProgramId = SelectedProgram.ProgramId;
                        // An "All" selection stores -1, which LoadDateAndClassChoices later
                        // matches back to the "All" entry.
                        settings.AttendanceReportClassNum = SelectedClass.ClassNum;
                        settings.AttendanceReportGenderType = (int)GenderType;
                        break;
                    case ReportChoice.VisitorReport:
                        settings.VisitorReportFromDate = FromDate;
                        settings.VisitorReportToDate = ToDate;
                        settings.VisitorReportDateRangeType = (int)SelectedDateRangeType;
                        settings.VisitorReportPredefinedDateRangeChoice = (int)SelectedDateRangeChoice;
                        settings.VisitorReportProgramId = SelectedProgram.ProgramId;
                        settings.VisitorReportClassNum = SelectedClass.ClassNum;
                        settings.VisitorReportGenderType = (int)GenderType;
                        // The visitor count is cast to short to fit the stored field, whose name
                        // speaks of weeks although it holds AttendanceNumber.
                        settings.VisitorReportNumWeeks = (short)AttendanceNumber;
                        break;
                    case ReportChoice.ChildReport:
                        settings.ChildReportGenderType = (int)GenderType;
                        settings.ChildReportGroupByChoice = (int)SelectedGroupByChoice;
                        settings.ChildReportIncludeInactive = IncludeInactive;
                        break;
                    case ReportChoice.MissingPhotoReport:
                        settings.MissingPhotoNumWeeks = (short)AttendanceNumber;
                        break;
                }
                // The changes reach the database only here, in one save after all fields have been
                // set.
                dc.SaveChanges();
            }
            return true;
        }

        /// <summary>
        /// The values of an enumeration with their names parted into words, e.g. "Last Week".
        /// </summary>
        private static List<KeyValuePair<T, string>> Choices<T>()
        {
            // Enum.GetValues returns boxed values in underlying-value order, and Cast turns them
            // back to T. The names are split by the same pattern as ReportName.
            return Enum.GetValues(typeof(T)).Cast<T>()
                .Select(value => new KeyValuePair<T, string>(value, Regex.Replace(value.ToString(), "\\B([A-Z])", " $1")))
                .ToList();
        }

        private void LoadClassList()
        {
            // Without a program, the class list and selected class are left as they are.
            if (SelectedProgram == null)
                return;

            // The "All Classes" entry with ClassNum -1 comes first, so index 0 is always present
            // even when no class matches.
            var classList = new List<Class> { new Class { ClassName = AllClassesText, ClassNum = -1 } };
            // The id is copied to a local, so the query uses a plain value and does not read the
            // property.
            int programId = SelectedProgram.ProgramId;
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                // Inactive classes are always left out. A program id of -1 keeps the classes of
                // every program, sorted by name.
                classList.AddRange(dc.Classes
                    .Where(classItem => !classItem.IsInactive && (programId == -1 || classItem.ProgramId == programId))
                    .OrderBy(classItem => classItem.ClassName).ToList());
            }
            ClassList = classList;
            // Selecting index 0 resets the class to "All Classes" and refreshes AgeRangeText
            // through the SelectedClass setter.
            SelectedClass = ClassList[0];
        }

        /// <summary>
        /// Restores the saved date range, program, class and gender of a report.
        /// </summary>
        private void LoadDateAndClassChoices(DateTime? fromDate, DateTime? toDate, int dateRangeType, int dateRangeChoice,
            int programId, int classNum, int genderType)
        {
            // A missing stored date falls back to today.
            FromDate = fromDate ?? DateTime.Today;
            ToDate = toDate ?? DateTime.Today;
            SelectedDateRangeType = (DateRangeType)dateRangeType;
            // Setting the choice also recomputes the predefined dates from today.
            SelectedDateRangeChoice = (DateRangeChoice)dateRangeChoice;
            // A saved program that is no longer listed falls back to "All Programs". The program
            // must be set before the class, because its setter rebuilds ClassList and would reset
            // any class chosen earlier.
            SelectedProgram = ProgramList.FirstOrDefault(program => program.ProgramId == programId) ?? ProgramList[0];
            // A saved class missing from the rebuilt list (inactive, or in another program) falls
            // back to "All Classes".
            SelectedClass = ClassList.FirstOrDefault(classItem => classItem.ClassNum == classNum) ?? ClassList[0];
            // Stored integers are cast to the enum without a range check; this also holds for the
            // two date-range values above.
            GenderType = (ClassGenderType)genderType;
        }

        /// <summary>
        /// Loads the children, families or workers (IndividualReportChoiceSelection) after an "All"
        /// entry whose IndividualId is null; only while the list is shown.
        /// </summary>
        private void LoadIndividualList()
        {
            if (!ShowIndividualListChoice)
                return;

            // The kind and the inactive flag are copied to locals so each query uses plain values.
            var choice = IndividualReportChoiceSelection;
            bool includeInactive = IncludeInactive;
            // The "All" entry gets no IndividualId, so DisplaySpecificChoices is false while it is
            // chosen. Its text is picked by the kind, e.g. the family kind takes "All Families"
            // when the enum's order matches the array's.
            var individualList = new List<IndividualReportModel> { new IndividualReportModel { IndividualName = AllIndividualsTexts[(int)choice] } };
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                if (choice == IndividualReportChoice.Child)
                {
                    // A child counts as inactive through its family's InactiveCCI flag. Rows are
                    // sorted in the query, and ToList runs it; the id's ToString and the "Last,
                    // First" names are then built in memory.
                    individualList.AddRange(dc.Children.Where(child => includeInactive || !child.Family.InactiveCCI)
                        .OrderBy(child => child.LastName).ThenBy(child => child.FirstName).ToList()
                        .Select(child => new IndividualReportModel { IndividualId = child.ChildNum.ToString(), IndividualName = child.LastName + ", " + child.FirstName }));
                }
                else if (choice == IndividualReportChoice.Family)
                {
                    // Families use their own InactiveCCI flag, are sorted by FamilyName and then
                    // Name1, and are shown as "FamilyName, Name1".
                    individualList.AddRange(dc.Families.Where(family => includeInactive || !family.InactiveCCI)
                        .OrderBy(family => family.FamilyName).ThenBy(family => family.Name1).ToList()
                        .Select(family => new IndividualReportModel { IndividualId = family.FamilyNum, IndividualName = family.FamilyName + ", " + family.Name1 }));
                }
                else
                {
                    // Workers use their own Inactive flag and are sorted and named by last and
                    // first name like children.
                    individualList.AddRange(dc.Workers.Where(worker => includeInactive || !worker.Inactive)
                        .OrderBy(worker => worker.LastName).ThenBy(worker => worker.FirstName).ToList()
                        .Select(worker => new IndividualReportModel { IndividualId = worker.WorkerNum, IndividualName = worker.LastName + ", " + worker.FirstName }));
                }
            }
            IndividualList = individualList;
            // Every reload resets the selection to the "All" entry, so a change of kind or of the
            // inactive filter drops a chosen individual.
            SelectedIndividual = individualList[0];
        }

        /// <summary>
        /// Loads the saved choices of the report set in ReportType.
        /// </summary>
        private void LoadSettings()
        {
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var settings = dc.AppSettingsChildCheckIns.FirstOrDefault();
                // With no settings row, the current values and defaults stay as they are.
                if (settings == null)
                    return;

                // Both shared flags load for every report, whether or not the view shows their
                // choices.
                SortChildrenByLastName = settings.SortChildrenByLastNameOnReports;
                PrintClassesOnSeparatePage = settings.PrintClassesOnSeparatePage;
                // Family, Worker and Inactive reports have no case, so they keep their other
                // current values.
                switch (ReportType)
                {
                    case ReportChoice.AttendanceReport:
                    case ReportChoice.AttendanceChartReport:
                    case ReportChoice.AttendanceRollBookReport:
                        LoadDateAndClassChoices(settings.AttendanceReportFromDate, settings.AttendanceReportToDate,
                            settings.AttendanceReportDateRangeType, settings.AttendanceReportPredefinedDateRangeChoice,
                            settings.AttendanceReportProgramId, settings.AttendanceReportClassNum, settings.AttendanceReportGenderType);
                        break;
                    case ReportChoice.VisitorReport:
                        LoadDateAndClassChoices(settings.VisitorReportFromDate, settings.VisitorReportToDate,
                            settings.VisitorReportDateRangeType, settings.VisitorReportPredefinedDateRangeChoice,
                            settings.VisitorReportProgramId, settings.VisitorReportClassNum, settings.VisitorReportGenderType);
                        // The visitor count is read after the shared date and class choices from
                        // the field SaveSettings writes for it.
                        AttendanceNumber = settings.VisitorReportNumWeeks;
                        break;
                    case ReportChoice.ChildReport:
                        GenderType = (ClassGenderType)settings.ChildReportGenderType;
                        SelectedGroupByChoice = (GroupByChoice)settings.ChildReportGroupByChoice;
                        // This goes through the IncludeInactive setter, so a change reloads the
                        // individual list when that list is shown.
                        IncludeInactive = settings.ChildReportIncludeInactive;
                        break;
                    case ReportChoice.MissingPhotoReport:
                        // Without a saved row, or with a value this case does not set,
                        // AttendanceNumber keeps its previous value, 4 on a new instance.
                        AttendanceNumber = settings.MissingPhotoNumWeeks;
                        break;
                }
            }
        }

        #endregion
    }
}
