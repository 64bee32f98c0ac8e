/*
 * Builds printable reports from the check-in database and exports them. LoadReport parses an
 * embedded FlowDocument definition, takes the column headings from its first table and the title
 * from its first block, then removes that table. It fills _groups, and for the roll book also
 * widens _headers, from queries chosen by the report kind and narrowed by the filter properties
 * the caller sets; the chosen filters are summarized in _parameters. AddTables turns the groups
 * into WPF tables, and ExportReport later writes the same state as PDF lines, RTF or text from the
 * document, or HTML, so LoadReport must run before ExportReport.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model for the report viewer. A report definition (a FlowDocument in XAML embedded as
    /// ChildCheckIn.Reports.[ReportChoice].xaml, its Tag naming the report) is filled by LoadReport
    /// from the database for the parameters the window forwards, shown, and exported by ExportReport.
    /// Unset numbers (0) and names (null) mean every program, class, child, family or worker.
    /// </summary>
    public class ReportViewerViewModel : BindableClassBase
    {
        /// <summary>
        /// One group of a report's rows under a heading (a class, a birth month...), or none.
        /// </summary>
        private class ReportGroup
        {
            /// <summary>
            /// A null heading means the group's rows are added with no heading row before them.
            /// </summary>
            public string Heading { get; set; }
            /// <summary>
            /// Each array is one row's cells; a one-element array is a full-width row spanning
            /// every header column in both AddRow and HtmlRow.
            /// </summary>
            public List<string[]> Rows { get; set; }
        }

        /// <summary>
        /// One check-in of a child (WorkerNum null) or of a worker.
        /// </summary>
        private class Visit
        {
            /// <summary>
            /// Set only for child check-ins; it stays 0 on worker visits.
            /// </summary>
            public int ChildNum { get; set; }
            public int ClassNum { get; set; }
            public string ClassName { get; set; }
            public DateTime Date { get; set; }
            /// <summary>
            /// Null on worker visits, since the worker query in LoadVisits does not set it.
            /// </summary>
            public string FamilyNum { get; set; }
            public string FirstName { get; set; }
            public DateTime In { get; set; }
            /// <summary>
            /// Keeps children and workers apart even when their numbers match: child 12 gives "C12"
            /// and worker "12" gives "W12". It is used to count distinct people per date and to
            /// keep one latest visit per person.
            /// </summary>
            public string Key { get { return WorkerNum != null ? "W" + WorkerNum : "C" + ChildNum; } }
            public string LastName { get; set; }
            /// <summary>
            /// Null while not checked out; the attendance report shows an empty cell then.
            /// </summary>
            public DateTime? Out { get; set; }
            public string WorkerNum { get; set; }
        }

        /// <summary>
        /// Set from PrintClassesOnSeparatePage only for the attendance and roll book reports, and
        /// read by AddTables and TextLines to start each group on a new page.
        /// </summary>
        private bool _classPages;
        /// <summary>
        /// Shared by LoadReport, AddTables, Html and TextLines; every loader replaces it whole.
        /// </summary>
        private List<ReportGroup> _groups = new List<ReportGroup>();
        /// <summary>
        /// Taken from the template's first row; its count is the span of full-width rows, and
        /// LoadRollBook inserts date columns into it.
        /// </summary>
        private List<string> _headers = new List<string>();
        /// <summary>
        /// The filter summary, shown under the title and repeated in every export.
        /// </summary>
        private string _parameters;
        private FlowDocument _report;
        private string _reportName;
        private ExportFormat _selectedFormat = ExportFormat.Pdf;
        /// <summary>
        /// The text of the definition's first block, also used as the HTML and PDF title.
        /// </summary>
        private string _title;

        #region Properties

        /// <summary>
        /// Zero or less means any child.
        /// </summary>
        public int ChildNum { get; set; }
        /// <summary>
        /// Zero or less means any class.
        /// </summary>
        public int ClassNumber { get; set; }
        /// <summary>
        /// Every value of the enum, rebuilt on each read.
        /// </summary>
        public List<ExportFormat> ExportFormats { get { return Enum.GetValues(typeof(ExportFormat)).Cast<ExportFormat>().ToList(); } }
        /// <summary>
        /// Null or empty means any family.
        /// </summary>
        public string FamilyNum { get; set; }
        /// <summary>
        /// Inclusive; LoadVisits ignores its time of day.
        /// </summary>
        public DateTime FromDate { get; set; }
        /// <summary>
        /// Any value but Both is compared as a short with the child's Gender, and it also leaves
        /// worker visits out of LoadVisits.
        /// </summary>
        public ClassGenderType GenderType { get; set; } = ClassGenderType.Both;
        /// <summary>
        /// Used by the child, family and worker reports; the roll book always keeps to active
        /// classes and families.
        /// </summary>
        public bool IncludeInactive { get; set; }

        /// <summary>
        /// The attendance number: the most visits of a visitor, or the weeks of the Missing Photo report.
        /// </summary>
        public int NumVisitsThreshold { get; set; }
        /// <summary>
        /// Honored only by the attendance and roll book reports.
        /// </summary>
        public bool PrintClassesOnSeparatePage { get; set; }
        /// <summary>
        /// Zero or less means any program.
        /// </summary>
        public int ProgramId { get; set; }

        /// <summary>
        /// The filled report shown by the window's document reader.
        /// </summary>
        public FlowDocument Report
        {
            get { return _report; }
            set
            {
                _report = value;
                // Raising the change makes the bound reader show the newly filled document.
                OnPropertyChanged("Report");
            }
        }

        public string ReportName
        {
            get { return _reportName; }
            set
            {
                _reportName = value;
                OnPropertyChanged("ReportName");
            }
        }

        /// <summary>
        /// LoadReport reads this stream to its end, so each load needs a new one, such as one from
        /// GetReportStream.
        /// </summary>
        public Stream ReportStream { get; set; }

        public ExportFormat SelectedFormat
        {
            get { return _selectedFormat; }
            set
            {
                _selectedFormat = value;
                OnPropertyChanged("SelectedFormat");
            }
        }

        public string SelectedFormatExtension
        {
            // Pdf gives "pdf".
            get { return SelectedFormat.ToString().ToLowerInvariant(); }
        }

        public string SelectedFormatFilter
        {
            // File dialog filter syntax; Pdf gives "PDF files (*.pdf)|*.pdf".
            get { return string.Format("{0} files (*.{1})|*.{1}", SelectedFormat.ToString().ToUpperInvariant(), SelectedFormatExtension); }
        }

        /// <summary>
        /// Changes how Name formats every name in every report, workers and families included.
        /// </summary>
        public bool SortChildrenByLastName { get; set; }
        /// <summary>
        /// Inclusive as a whole day; the roll book also uses it as the date on which a child must
        /// fit a class.
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Window view
        /// </summary>
        public Window View { get; set; }

        /// <summary>
        /// Null or empty means any worker; only the worker report reads it.
        /// </summary>
        public string WorkerNum { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The embedded definition of a report, to hand over as ReportStream.
        /// </summary>
        public static Stream GetReportStream(ReportChoice report)
        {
            // The resource name comes from the enum name, so ChildReport gives
            // "ChildCheckIn.Reports.ChildReport.xaml"; GetManifestResourceStream returns null when
            // no such resource is embedded.
            return typeof(ReportViewerViewModel).Assembly.GetManifestResourceStream("ChildCheckIn.Reports." + report + ".xaml");
        }

        /// <summary>
        /// Writes the report to the file in the selected format.
        /// </summary>
        public void ExportReport(string fileName)
        {
            // File.Create replaces any existing file of that name.
            using (var stream = File.Create(fileName))
            {
                if (SelectedFormat == ExportFormat.Pdf)
                {
                    // The PDF is made from TextLines, plain tab-separated lines built from the
                    // groups, not from the laid-out FlowDocument.
                    PdfWriter.Write(stream, TextLines());
                }
                else if (SelectedFormat == ExportFormat.Rtf || SelectedFormat == ExportFormat.Txt)
                {
                    // RTF and text are saved from the shown document, so they carry its title and
                    // parameter paragraphs along with the generated tables.
                    new TextRange(Report.ContentStart, Report.ContentEnd).Save(stream, SelectedFormat == ExportFormat.Rtf ? DataFormats.Rtf : DataFormats.Text);
                }
                else
                {
                    // Excel opens an HTML table saved as .xls.
                    using (var writer = new StreamWriter(stream, Encoding.UTF8))
                    {
                        // The HTML is rebuilt from _title, _parameters, _headers and _groups
                        // rather than from the document.
                        writer.Write(Html());
                    }
                }
            }
        }

        /// <summary>
        /// Reads the definition, fills its rows from the database and shows it.
        /// </summary>
        public void LoadReport()
        {
            // The definition's root must be a FlowDocument, or this cast throws.
            var document = (FlowDocument)XamlReader.Load(ReportStream);
            // The root's Tag must hold a ReportChoice name exactly; Enum.Parse throws otherwise.
            var report = (ReportChoice)Enum.Parse(typeof(ReportChoice), (string)document.Tag);
            // The definition's first table is only a heading template; First throws when the
            // definition has none.
            var template = document.Blocks.OfType<Table>().First();
            // The trimmed text of each cell in the template's first row becomes one column
            // heading.
            _headers = template.RowGroups[0].Rows[0].Cells.Select(cell => new TextRange(cell.ContentStart, cell.ContentEnd).Text.Trim()).ToList();
            // Removed so that only the tables AddTables builds remain in the document.
            document.Blocks.Remove(template);
            // With the template gone, the first block is the title; the block after it must be a
            // Paragraph, which receives the parameters later.
            _title = new TextRange(document.Blocks.FirstBlock.ContentStart, document.Blocks.FirstBlock.ContentEnd).Text.Trim();

            var parameters = new List<string>();
            // Only these reports read the date range, so only they show it.
            if (report == ReportChoice.AttendanceReport || report == ReportChoice.AttendanceChartReport ||
                report == ReportChoice.AttendanceRollBookReport || report == ReportChoice.VisitorReport)
                parameters.Add(FromDate.ToShortDateString() + " to " + ToDate.ToShortDateString());
            // Reset on every load so a page-break choice from an earlier report does not carry
            // over.
            _classPages = false;

            // Every query is materialized inside this block, so nothing reads the context after it
            // is disposed.
            using (var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                switch (report)
                {
                    case ReportChoice.AttendanceReport:
                        _classPages = PrintClassesOnSeparatePage;
                        // Sorting by class, date and name before grouping keeps both the groups
                        // and their rows in that order. Each class group ends with a full-width
                        // "Total check-ins: n" row, where n counts every visit in the class,
                        // workers' included.
                        _groups = LoadVisits(dc, FromDate, ToDate, true).OrderBy(visit => visit.ClassName).ThenBy(visit => visit.Date).ThenBy(visit => Name(visit))
                            .GroupBy(visit => visit.ClassName)
                            .Select(visits => Group(visits.Key, visits.Select(visit => new[] { visit.Date.ToShortDateString(), Name(visit),
                                    visit.WorkerNum == null ? "Child" : "Worker", visit.In.ToShortTimeString(), visit.Out.HasValue ? visit.Out.Value.ToShortTimeString() : "" })
                                .Concat(new[] { new[] { "Total check-ins: " + visits.Count() } }))).ToList();
                        break;
                    case ReportChoice.AttendanceChartReport:
                        // Counts distinct people per date by Key, so a child checked in twice on
                        // one day counts once.
                        var counts = LoadVisits(dc, FromDate, ToDate, true).GroupBy(visit => visit.Date).OrderBy(visits => visits.Key)
                            .Select(visits => new { Date = visits.Key, Count = visits.Select(visit => visit.Key).Distinct().Count() }).ToList();
                        // The largest daily count, used to scale the bars; DefaultIfEmpty(1) keeps
                        // the division from reaching zero when there are no visits.
                        int most = counts.Select(count => count.Count).DefaultIfEmpty(1).Max();
                        // Bars scale to at most 40 blocks by integer division: with a most of 25,
                        // a count of 10 gives 10 * 40 / 25 = 16 blocks. Math.Max keeps at least
                        // one block, so a count of 1 against a most of 100 gives 1 rather than 0.
                        _groups = new List<ReportGroup> { Group(null, counts.Select(count => new[] { count.Date.ToShortDateString(), count.Count.ToString(),
                            new string('\u2588', Math.Max(1, count.Count * 40 / most)) })) };
                        break;
                    case ReportChoice.AttendanceRollBookReport:
                        _classPages = PrintClassesOnSeparatePage;
                        LoadRollBook(dc);
                        break;
                    case ReportChoice.ChildReport:
                        // The grouping comes from the first settings row; with no row,
                        // FirstOrDefault gives 0 and the cast yields the enum's zero value.
                        var groupBy = (GroupByChoice)dc.AppSettingsChildCheckIns.Select(settings => settings.ChildReportGroupByChoice).FirstOrDefault();
                        // The regex puts a space before each capital that does not start a word,
                        // so "BirthMonth" becomes "Birth Month" and then "birth month".
                        parameters.Add("Grouped by " + Regex.Replace(groupBy.ToString(), "\\B([A-Z])", " $1").ToLower());
                        LoadChildren(dc, groupBy);
                        break;
                    case ReportChoice.FamilyReport:
                        LoadFamilies(dc);
                        break;
                    case ReportChoice.InactiveReport:
                        // Max over a nullable date gives null for families with no check-ins,
                        // which ShortDate shows as an empty cell; this report ignores the other
                        // filters.
                        var families = dc.Families.Where(family => family.InactiveCCI).Select(family => new { family.Name1, family.FamilyName, family.HomePhone, family.EmailAddress,
                            Last = family.FamilyCheckIns.Max(checkIn => (DateTime?)checkIn.CheckInDate) }).ToList();
                        var workers = dc.Workers.Where(worker => worker.Inactive).Select(worker => new { worker.FirstName, worker.LastName, worker.Phone, worker.EmailAddress,
                            Last = worker.WorkerCheckIns.Max(checkIn => (DateTime?)checkIn.CheckInDate) }).ToList();
                        _groups = new List<ReportGroup>
                        {
                            Group("Families", families.Select(family => new[] { Name(family.Name1, family.FamilyName), family.HomePhone, family.EmailAddress, ShortDate(family.Last) }).OrderBy(row => row[0])),
                            Group("Workers", workers.Select(worker => new[] { Name(worker.FirstName, worker.LastName), worker.Phone, worker.EmailAddress, ShortDate(worker.Last) }).OrderBy(row => row[0]))
                        };
                        break;
                    case ReportChoice.MissingPhotoReport:
                        parameters.Add("Seen in the last " + NumVisitsThreshold + " weeks");
                        LoadMissingPhotos(dc);
                        break;
                    case ReportChoice.VisitorReport:
                        parameters.Add("Attended " + NumVisitsThreshold + " times or fewer");
                        LoadVisitors(dc);
                        break;
                    case ReportChoice.WorkerReport:
                        // Workers whose class number is not in this dictionary get an empty class
                        // cell.
                        var classNames = dc.Classes.ToDictionary(classItem => classItem.ClassNum, classItem => classItem.ClassName);
                        bool includeInactive = IncludeInactive;
                        string workerNum = string.IsNullOrEmpty(WorkerNum) ? null : WorkerNum;
                        // The filter runs in the database. ToList comes before the formatting
                        // because Name, Lines and CityLine run in memory, and the rows are then
                        // sorted by the formatted name, which follows SortChildrenByLastName.
                        _groups = new List<ReportGroup> { Group(null, dc.Workers.Where(worker => (includeInactive || !worker.Inactive) && (workerNum == null || worker.WorkerNum == workerNum)).ToList()
                            .Select(worker => new[] { Name(worker.FirstName, worker.LastName), Lines(worker.Address, CityLine(worker.City, worker.State, worker.ZipCode)),
                                Lines(worker.Phone, worker.SecondaryPhone), worker.EmailAddress, classNames.ContainsKey(worker.ClassNum) ? classNames[worker.ClassNum] : "" })
                            .OrderBy(row => row[0])) };
                        break;
                }

                // Program and class names go after the report's own parameters; an unknown number
                // makes FirstOrDefault give null, which leaves the label with no name after it.
                int programId = ProgramId, classNum = ClassNumber;
                if (programId > 0)
                    parameters.Add("Program: " + dc.Programs.Where(program => program.ProgramId == programId).Select(program => program.ProgramName).FirstOrDefault());
                if (classNum > 0)
                    parameters.Add("Class: " + dc.Classes.Where(classItem => classItem.ClassNum == classNum).Select(classItem => classItem.ClassName).FirstOrDefault());
            }
            if (GenderType != ClassGenderType.Both)
                parameters.Add("Gender: " + GenderType);
            if (IncludeInactive)
                parameters.Add("Including inactive");
            // The "g" format is the current culture's short date with short time.
            parameters.Add("Printed " + DateTime.Now.ToString("g"));
            _parameters = string.Join("    ", parameters);
            ((Paragraph)document.Blocks.FirstBlock.NextBlock).Inlines.Add(new Run(_parameters));

            // Groups with no rows are dropped so that no heading stands alone; each attendance
            // group keeps at least its total row.
            _groups.RemoveAll(group => group.Rows.Count == 0);
            AddTables(document);
            // An infinite column width keeps the reader from splitting the page into several
            // columns.
            document.ColumnWidth = double.PositiveInfinity;
            Report = document;
        }

        /// <summary>
        /// Adds the header and rows as one table, or a table per group starting a new page when
        /// classes go on separate pages.
        /// </summary>
        private void AddTables(FlowDocument document)
        {
            Table table = null;
            // DefaultIfEmpty supplies one empty group, so a report with no rows still shows its
            // heading table.
            foreach (var group in _groups.DefaultIfEmpty(Group(null, new string[0][])))
            {
                // The first group always opens a table; with class pages, each later group opens
                // its own.
                if (table == null || _classPages)
                {
                    // BreakPageBefore is evaluated before table is reassigned, so it is false for
                    // the first table and true for every later one.
                    table = new Table { CellSpacing = 0, BreakPageBefore = table != null };
                    table.RowGroups.Add(new TableRowGroup());
                    AddRow(table, _headers, FontWeights.Bold);
                    document.Blocks.Add(table);
                }
                if (group.Heading != null)
                    AddRow(table, new[] { group.Heading }, FontWeights.Bold);
                foreach (var row in group.Rows)
                    AddRow(table, row, FontWeights.Normal);
            }
        }

        /// <summary>
        /// Adds a row; a single cell spans the table and a newline in a cell breaks its line.
        /// </summary>
        private void AddRow(Table table, IList<string> cells, FontWeight fontWeight)
        {
            var row = new TableRow { FontWeight = fontWeight };
            foreach (var text in cells)
            {
                var paragraph = new Paragraph();
                // Lines joins cell text with '\n'; each part becomes a Run, with a LineBreak
                // before every part but the first. An empty cell gives one empty Run.
                foreach (var line in text.Split('\n'))
                {
                    if (paragraph.Inlines.Count > 0)
                        paragraph.Inlines.Add(new LineBreak());
                    paragraph.Inlines.Add(new Run(line));
                }
                // Only a bottom border is drawn, so the rows are ruled without vertical lines.
                row.Cells.Add(new TableCell(paragraph) { BorderBrush = Brushes.Gray, BorderThickness = new Thickness(0, 0, 0, 0.5), Padding = new Thickness(2) });
            }
            // One-cell rows such as headings and totals span every heading column.
            if (cells.Count == 1)
                row.Cells[0].ColumnSpan = _headers.Count;
            // All rows, headings included, go into the table's single row group.
            table.RowGroups[0].Rows.Add(row);
        }

        private static string CityLine(string city, string state, string zipCode)
        {
            // Trim removes separators left by blank parts: city "" with state "TX" and zip ""
            // formats as ", TX " and trims to "TX".
            return string.Format("{0}, {1} {2}", city, state, zipCode).Trim(' ', ',');
        }

        private static ReportGroup Group(string heading, IEnumerable<string[]> rows)
        {
            // Nulls become "" so that Split and HtmlEncode always get a string; ToList also runs
            // any deferred query passed in.
            return new ReportGroup { Heading = heading, Rows = rows.Select(row => row.Select(cell => cell ?? "").ToArray()).ToList() };
        }

        private static bool HasNoPhoto(string picture)
        {
            // A photo counts as missing when the name is blank or the file is absent; with a null
            // PhotoPath, Path.Combine with "" leaves the name as it is, relative to the current
            // directory.
            return string.IsNullOrWhiteSpace(picture) || !File.Exists(Path.Combine(GlobalVariables.PhotoPath ?? "", picture));
        }

        private string Html()
        {
            // Title and parameters are HTML-encoded, like every cell.
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(_title) + "</title></head><body>");
            html.Append("<h2>" + WebUtility.HtmlEncode(_title) + "</h2><p>" + WebUtility.HtmlEncode(_parameters) + "</p><table border=\"1\" cellspacing=\"0\">");
            html.Append(HtmlRow(_headers, "th"));
            foreach (var group in _groups)
            {
                if (group.Heading != null)
                    html.Append(HtmlRow(new[] { group.Heading }, "th"));
                foreach (var row in group.Rows)
                    html.Append(HtmlRow(row, "td"));
            }
            return html.Append("</table></body></html>").ToString();
        }

        private string HtmlRow(IList<string> cells, string tag)
        {
            // A one-cell row spans all heading columns, matching AddRow.
            string span = cells.Count == 1 ? string.Format(" colspan=\"{0}\" align=\"left\"", _headers.Count) : "";
            // Newlines become <br> only after encoding, so the tag is not escaped.
            return "<tr>" + string.Concat(cells.Select(cell => string.Format("<{0}{1}>{2}</{0}>", tag, span, WebUtility.HtmlEncode(cell).Replace("\n", "<br>")))) + "</tr>";
        }

        private static string Lines(params string[] lines)
        {
            // Blank entries are dropped: Lines(null, "x") gives "x", and all blanks give "".
            return string.Join("\n", lines.Where(line => !string.IsNullOrWhiteSpace(line)));
        }

        /// <summary>
        /// Children grouped by the group-by choice, the groups in its natural order.
        /// </summary>
        private void LoadChildren(IXVOTRAEntities dc, GroupByChoice groupBy)
        {
            bool includeInactive = IncludeInactive, anyGender = GenderType == ClassGenderType.Both;
            short gender = (short)GenderType;
            int childNum = ChildNum;
            string familyNum = string.IsNullOrEmpty(FamilyNum) ? null : FamilyNum;
            // Family is included because its names and InactiveCCI are read; the gender test
            // applies only when a single gender is chosen.
            var children = dc.Children.Include(child => child.Family).Where(child => (includeInactive || !child.Family.InactiveCCI) && (childNum <= 0 || child.ChildNum == childNum)
                && (familyNum == null || child.FamilyNum == familyNum) && (anyGender || child.Gender == gender)).ToList();

            // Age and Needs are worked out once per child here and then reused for the key, the
            // sort and the row.
            _groups = children.Select(child => new { Child = child, Age = HelperFunctions.ChildsAge(child.DOB), Needs = Needs(child), Family = Name(child.Family.Name1, child.Family.FamilyName) })
                .Select(item => new
                {
                    item.Child, item.Age, item.Needs, item.Family,
                    // The sort key and heading of the item's group.
                    GroupKey = groupBy == GroupByChoice.Age ? new[] { item.Age.ToString("D3"), "Age " + item.Age }
                        : groupBy == GroupByChoice.AllergyOrSpecialNeed ? (item.Needs.Length == 0 ? new[] { "~", "No allergies or special needs" } : new[] { item.Needs, item.Needs })
                        : groupBy == GroupByChoice.BirthMonth ? new[] { item.Child.DOB.Month.ToString("D2"), CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(item.Child.DOB.Month) }
                        : groupBy == GroupByChoice.Family ? new[] { item.Family, item.Family }
                        : new[] { item.Child.Grade.ToString("D2"), ((GradeType)item.Child.Grade).ToString() }
                })
                .OrderBy(item => item.GroupKey[0]).ThenBy(item => Name(item.Child.FirstName, item.Child.LastName))
                .GroupBy(item => item.GroupKey[1], item => new[] { Name(item.Child.FirstName, item.Child.LastName), item.Child.DOB.ToShortDateString(), item.Age.ToString(),
                    ((GradeType)item.Child.Grade).ToString(), item.Family, item.Needs })
                .Select(rows => Group(rows.Key, rows)).ToList();
        }

        private void LoadFamilies(IXVOTRAEntities dc)
        {
            bool includeInactive = IncludeInactive;
            int childNum = ChildNum;
            string familyNum = string.IsNullOrEmpty(FamilyNum) ? null : FamilyNum;
            // With a child number set, only families that have that child are kept; Children is
            // included for the names column.
            var families = dc.Families.Include(family => family.Children).Where(family => (includeInactive || !family.InactiveCCI) && (familyNum == null || family.FamilyNum == familyNum)
                && (childNum <= 0 || family.Children.Any(child => child.ChildNum == childNum))).ToList();

            // Phones 3 to 10 are read by name: PhoneNName and PhoneNNumber.
            Func<Family, int, string> phone = (family, number) =>
            {
                // Reads Phone{n}Number and Phone{n}Name by reflection: number 3 reads Phone3Number
                // and Phone3Name. A blank number gives null, and a missing name falls back to
                // "Phone".
                var phoneNumber = (string)typeof(Family).GetProperty("Phone" + number + "Number").GetValue(family);
                return string.IsNullOrWhiteSpace(phoneNumber) ? null : ((string)typeof(Family).GetProperty("Phone" + number + "Name").GetValue(family) ?? "Phone") + ": " + phoneNumber;
            };
            // Null for a blank value, so Lines leaves it out.
            Func<string, string, string> labeled = (label, value) => string.IsNullOrWhiteSpace(value) ? null : label + ": " + value;
            // The first two phones carry their own types, labeled as the family window shows them; the second also its name.
            var phoneTypes = new Converters.PhoneTypeToStringConverter();
            Func<int, string, string, string> typed = (type, name, number) =>
            {
                var label = (string)phoneTypes.Convert((PhoneType)type, typeof(string), null, CultureInfo.CurrentCulture) + (string.IsNullOrWhiteSpace(name) ? "" : " (" + name + ")");
                // Null only when both the label and the number are blank; a label with no number
                // still gives "Label: ".
                return label == "" && string.IsNullOrWhiteSpace(number) ? null : (label == "" ? "" : label + ": ") + number;
            };

            // Families are sorted by family name, then by first guardian name.
            _groups = new List<ReportGroup> { Group(null, families.OrderBy(family => family.FamilyName).ThenBy(family => family.Name1)
                .Select(family => new[]
                {
                    Lines(family.FamilyName, family.FamilyNum),
                    Lines(Name(family.Name1, family.FamilyName), string.IsNullOrWhiteSpace(family.Name2) ? null : Name(family.Name2, family.Guardian2LastName ?? family.FamilyName)),
                    Lines(family.Address, CityLine(family.City, family.State, family.ZipCode)),
                    Lines(new[] { typed(family.Phone1Type, null, family.HomePhone), labeled("Cell", family.CellPhone), labeled("Work", family.WorkPhone), typed(family.Phone2Type, family.Phone2Name, family.EmergencyPhone) }
                        .Concat(Enumerable.Range(3, 8).Select(number => phone(family, number))).ToArray()),
                    family.EmailAddress,
                    Lines(family.Children.Select(child => Name(child.FirstName, child.LastName)).OrderBy(name => name).ToArray()),
                    Lines((family.AuthorizedAdults ?? "").Split(',').Select(adult => adult.Trim()).ToArray())
                })) };
        }

        /// <summary>
        /// Children, families and workers seen in the last weeks whose photo is missing.
        /// </summary>
        private void LoadMissingPhotos(IXVOTRAEntities dc)
        {
            // The window runs from today minus 7 × NumVisitsThreshold days through today: 4 gives
            // 28 days. Sorting newest first and taking First per Key keeps each person's latest
            // visit; workers come in only when no gender is chosen.
            var lastVisits = LoadVisits(dc, DateTime.Today.AddDays(-7 * NumVisitsThreshold), DateTime.Today, true)
                .OrderByDescending(visit => visit.Date).GroupBy(visit => visit.Key).Select(visits => visits.First()).ToList();
            var childNums = lastVisits.Where(visit => visit.WorkerNum == null).Select(visit => visit.ChildNum).ToList();
            var workerNums = lastVisits.Where(visit => visit.WorkerNum != null).Select(visit => visit.WorkerNum).ToList();
            // Only child visits carry a family number; worker visits give null and are filtered
            // out here.
            var familyNums = lastVisits.Select(visit => visit.FamilyNum).Where(number => number != null).Distinct().ToList();
            // The Children and Workers lookups below index these dictionaries by every visited
            // child and worker number.
            var childPictures = dc.Children.Where(child => childNums.Contains(child.ChildNum)).ToDictionary(child => child.ChildNum, child => child.Picture);
            var workerPictures = dc.Workers.Where(worker => workerNums.Contains(worker.WorkerNum)).ToDictionary(worker => worker.WorkerNum, worker => worker.WorkersPicture);
            var families = dc.Families.Where(family => familyNums.Contains(family.FamilyNum)).ToList();

            _groups = new List<ReportGroup>
            {
                Group("Children", lastVisits.Where(visit => visit.WorkerNum == null && HasNoPhoto(childPictures[visit.ChildNum]))
                    .Select(visit => new[] { Name(visit), visit.ClassName, visit.Date.ToShortDateString() }).OrderBy(row => row[0])),
                Group("Families", families.Where(family => HasNoPhoto(family.ParentsPicture))
                    .Select(family => new[] { Name(family.Name1, family.FamilyName), "", lastVisits.Where(visit => visit.FamilyNum == family.FamilyNum).Max(visit => visit.Date).ToShortDateString() })
                    .OrderBy(row => row[0])),
                Group("Workers", lastVisits.Where(visit => visit.WorkerNum != null && HasNoPhoto(workerPictures[visit.WorkerNum]))
                    .Select(visit => new[] { Name(visit), visit.ClassName, visit.Date.ToShortDateString() }).OrderBy(row => row[0]))
            };
        }

        /// <summary>
        /// For each class, the children who came and the active children who fit the class, marked
        /// on each date of the range on which anyone came.
        /// </summary>
        private void LoadRollBook(IXVOTRAEntities dc)
        {
            // Workers are left out, since the roll book lists children only.
            var visits = LoadVisits(dc, FromDate, ToDate, false);
            // Date columns appear only for dates on which some child checked in.
            var dates = visits.Select(visit => visit.Date).Distinct().OrderBy(date => date).ToList();
            // Dates go after the first heading: headings "Name" and "Total" with visits on 3/2 and
            // 3/9 become "Name", "3/2", "3/9", "Total". Each row has the same layout: name, one
            // mark per date, then the count.
            _headers.InsertRange(1, dates.Select(date => date.ToString("M/d")));

            int programId = ProgramId, classNum = ClassNumber;
            bool anyGender = GenderType == ClassGenderType.Both;
            short gender = (short)GenderType;
            var classes = dc.Classes.Where(classItem => !classItem.IsInactive && (programId <= 0 || classItem.ProgramId == programId) && (classNum <= 0 || classItem.ClassNum == classNum))
                .OrderBy(classItem => classItem.ClassName).ToList();
            // Only children of active families of the chosen gender are candidates;
            // IncludeInactive is not read here.
            var children = dc.Children.Where(child => !child.Family.InactiveCCI && (anyGender || child.Gender == gender)).ToList();

            _groups = classes.Select(classItem =>
            {
                // Rows are keyed by child; the name comes from the child's first visit in this
                // class, and the dates are distinct.
                var rows = visits.Where(visit => visit.ClassNum == classItem.ClassNum).GroupBy(visit => visit.ChildNum)
                    .ToDictionary(childVisits => childVisits.Key, childVisits => new { Name = Name(childVisits.First()), Dates = childVisits.Select(visit => visit.Date).Distinct().ToList() });
                // Children who fit the class on ToDate but never came are added with no dates, so
                // their rows show no marks and a count of 0.
                foreach (var child in children.Where(child => !rows.ContainsKey(child.ChildNum) &&
                    HelperFunctions.IsChildInClass(ToDate, classItem, child.DOB, (ChildCheckIn.GenderType)child.Gender, (GradeType)child.Grade)))
                {
                    rows[child.ChildNum] = new { Name = Name(child.FirstName, child.LastName), Dates = new List<DateTime>() };
                }
                // Rows are sorted by name, "X" marks each attended date, and the last cell counts
                // the distinct dates attended.
                return Group(classItem.ClassName, rows.Values.OrderBy(row => row.Name)
                    .Select(row => new[] { row.Name }.Concat(dates.Select(date => row.Dates.Contains(date) ? "X" : "")).Concat(new[] { row.Dates.Count.ToString() }).ToArray()));
            }).ToList();
        }

        /// <summary>
        /// Families whose children came on no more dates of the range than the threshold.
        /// </summary>
        private void LoadVisitors(IXVOTRAEntities dc)
        {
            // Counts a family's distinct dates, so two children on one day count once: with a
            // threshold of 2, a family seen on 3/2 and 3/9 has 2 and is listed.
            var visitors = LoadVisits(dc, FromDate, ToDate, false).GroupBy(visit => visit.FamilyNum)
                .Where(visits => visits.Select(visit => visit.Date).Distinct().Count() <= NumVisitsThreshold).ToList();
            var familyNums = visitors.Select(visits => visits.Key).ToList();
            var families = dc.Families.Where(family => familyNums.Contains(family.FamilyNum)).ToDictionary(family => family.FamilyNum);

            // Family numbers with no matching family row are dropped.
            _groups = new List<ReportGroup> { Group(null, visitors.Where(visits => families.ContainsKey(visits.Key)).Select(visits => new { Family = families[visits.Key], Visits = visits })
                .OrderBy(item => item.Family.FamilyName).ThenBy(item => item.Family.Name1)
                .Select(item => new[]
                {
                    Lines(item.Family.FamilyName, Name(item.Family.Name1, item.Family.FamilyName)),
                    Lines(item.Family.Address, CityLine(item.Family.City, item.Family.State, item.Family.ZipCode)),
                    Lines(item.Family.HomePhone, item.Family.CellPhone),
                    item.Family.EmailAddress,
                    Lines(item.Visits.Select(visit => Name(visit)).Distinct().ToArray()),
                    item.Visits.Select(visit => visit.Date).Distinct().Count().ToString()
                })) };
        }

        /// <summary>
        /// The check-ins of children (and of workers when asked and no gender is chosen) in the
        /// range, narrowed by program, class and gender.
        /// </summary>
        private List<Visit> LoadVisits(IXVOTRAEntities dc, DateTime fromDate, DateTime toDate, bool withWorkers)
        {
            // The end is the day after ToDate, so "< end" takes in all of the last day: a range to
            // 3/9 ends at 3/10 00:00.
            DateTime start = fromDate.Date, end = toDate.Date.AddDays(1);
            int programId = ProgramId, classNum = ClassNumber;
            bool anyGender = GenderType == ClassGenderType.Both;
            short gender = (short)GenderType;

            // The filters run in the database; a gender test is added only when a single gender is
            // chosen.
            var visits = dc.ChildCheckIns.Where(checkIn => checkIn.CheckInDate >= start && checkIn.CheckInDate < end && (programId <= 0 || checkIn.ProgramId == programId)
                    && (classNum <= 0 || checkIn.ClassNum == classNum) && (anyGender || checkIn.Child.Gender == gender))
                .Select(checkIn => new Visit { Date = checkIn.CheckInDate, ClassNum = checkIn.ClassNum, ClassName = checkIn.Class.ClassName, FirstName = checkIn.Child.FirstName,
                    LastName = checkIn.Child.LastName, ChildNum = checkIn.ChildsNum, FamilyNum = checkIn.FamilyNum, In = checkIn.CheckInTime, Out = checkIn.CheckOutTime }).ToList();
            // Worker check-ins are added only when asked for and no gender is chosen, since their
            // query has no gender filter.
            if (withWorkers && anyGender)
            {
                visits.AddRange(dc.WorkerCheckIns.Where(checkIn => checkIn.CheckInDate >= start && checkIn.CheckInDate < end && (programId <= 0 || checkIn.ProgramId == programId)
                        && (classNum <= 0 || checkIn.ClassNum == classNum))
                    .Select(checkIn => new Visit { Date = checkIn.CheckInDate, ClassNum = checkIn.ClassNum, ClassName = checkIn.Class.ClassName, FirstName = checkIn.Worker.FirstName,
                        LastName = checkIn.Worker.LastName, WorkerNum = checkIn.WorkerNum, In = checkIn.CheckInTime, Out = checkIn.CheckOutTime }).ToList());
            }
            // The time of day is stripped in memory so that visits on the same day group and
            // compare as one date.
            visits.ForEach(visit => visit.Date = visit.Date.Date);
            return visits;
        }

        private string Name(string firstName, string lastName)
        {
            // "Ann" and "Lee" give "Lee, Ann" when sorting by last name, and "Ann Lee" otherwise.
            return SortChildrenByLastName ? lastName + ", " + firstName : firstName + " " + lastName;
        }

        private string Name(Visit visit)
        {
            return Name(visit.FirstName, visit.LastName);
        }

        /// <summary>
        /// The child's allergies and special needs, from its Has... flags and the other texts.
        /// </summary>
        private static string Needs(Child child)
        {
            // Reads every true bool property starting with "Has" except HasAllergy and
            // HasOther...; the name after "Has" gets spaces before inner capitals, so a true
            // HasTreeNut would give "Tree Nut".
            var needs = typeof(Child).GetProperties()
                .Where(property => property.PropertyType == typeof(bool) && property.Name.StartsWith("Has") && property.Name != "HasAllergy" &&
                    !property.Name.StartsWith("HasOther") && (bool)property.GetValue(child))
                .Select(property => Regex.Replace(property.Name.Substring(3), "\\B([A-Z])", " $1")).ToList();
            // The free-text allergy and special need follow the flags when not blank.
            needs.AddRange(new[] { child.OtherAllergy, child.OtherSpecialNeed }.Where(text => !string.IsNullOrWhiteSpace(text)));
            // Gives "" when nothing is set, which LoadChildren uses for its no-needs group.
            return string.Join(", ", needs);
        }

        private static string ShortDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToShortDateString() : "";
        }

        /// <summary>
        /// The report as lines for the PDF writer: cells parted by tabs, a cell's lines on lines of
        /// their own, and a form feed before each class that goes on its own page.
        /// </summary>
        private IEnumerable<string> TextLines()
        {
            // Title, parameters and a blank line head the output.
            yield return _title;
            yield return _parameters;
            yield return "";
            // Math.Max runs the loop once even with no groups, so the heading line is still
            // written.
            for (int i = 0; i < Math.Max(1, _groups.Count); i++)
            {
                // Headings are written before the first group and, with class pages, before every
                // later group, after a form feed.
                if (i == 0 || _classPages)
                {
                    if (i > 0)
                        yield return "\f";
                    yield return string.Join("\t", _headers);
                }
                // Reached only when there are no groups, once the heading line has been written.
                if (i == _groups.Count)
                    break;
                if (_groups[i].Heading != null)
                    yield return _groups[i].Heading;
                foreach (var row in _groups[i].Rows)
                {
                    // Each row becomes as many lines as its tallest cell, with shorter cells
                    // padded by "": cells "A" and "x\ny" give "A\tx" and then "\ty".
                    var cells = row.Select(cell => cell.Split('\n')).ToList();
                    for (int line = 0; line < cells.Max(cell => cell.Length); line++)
                        yield return string.Join("\t", cells.Select(cell => line < cell.Length ? cell[line] : ""));
                }
            }
        }

        #endregion
    }
}
