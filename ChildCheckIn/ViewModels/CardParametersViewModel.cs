using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ChildCheckIn.Data;
using ChildCheckIn.Helpers;
using ChildCheckIn.Models;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    /// <summary>
    /// View model shared by the mailing label parameters window and the recipient list window: the
    /// choices for birthday cards, miss-you cards and mailing labels, the recipients they find, and
    /// the printing of cards and labels. The choices are loaded from and saved to the settings row.
    /// </summary>
    public class CardParametersViewModel : BindableClassBase
    {
        #region Fields

        private const string AllClassesText = "All Classes";
        private const string AllProgramsText = "All Programs";

        /// <summary>
        /// Letter paper in WPF units (1/96 inch). A page is drawn 2 units short so that it never
        /// spills onto a second page.
        /// </summary>
        private const double PageWidth = 816;
        private const double PageHeight = 1056;

        /// <summary>
        /// A 3 x 10 sheet of 1 x 2 5/8 inch labels with 1/2 inch top and 3/16 inch side margins and
        /// 1/8 inch between the columns.
        /// </summary>
        private const double LabelWidth = 252;
        private const double LabelHeight = 96;
        private const double LabelLeftMargin = 18;
        private const double LabelTopMargin = 48;
        private const double LabelColumnGap = 12;
        private const int LabelsPerSheet = 30;

        private BitmapImage _cardPicture;
        private List<string> _cardList = new List<string>();
        private string _cardMessage;
        private List<Class> _classList = new List<Class>();
        private DateTime? _fromDate;
        private string _greeting;
        private bool _includeInactive;
        private bool _printCards = true;
        private bool _printFront = true;
        private bool _printInside = true;
        private bool _printMailingLabels = true;
        private List<Program> _programList = new List<Program>();
        private List<CardModel> _recipientList = new List<CardModel>();
        private RecipientListWindow _recipientListWindow;
        private string _selectedCard;
        private Class _selectedClass;
        private DateRangeChoice _selectedDateRangeChoice = DateRangeChoice.NextMonth;
        private ClassGenderType _selectedGender = ClassGenderType.Both;
        private int _selectedLabel = 1;
        private PaperType _selectedPaperType;
        private Program _selectedProgram;
        private bool _showClassGenderChoices;
        private bool _showClassList;
        private bool _showIncludeInactiveChoice;
        private bool _showProgramList;
        private DateTime? _toDate;
        private MailType _typeOfCard;
        private bool _usePredefinedDates = true;
        private int _weeksMissing = 4;

        #endregion

        #region Properties

        /// <summary>
        /// The names of the card pictures (the .png files in BirthdayCardImages beside the program).
        /// </summary>
        public List<string> CardList
        {
            get { return _cardList; }
            set
            {
                _cardList = value;
                OnPropertyChanged("CardList");
            }
        }

        public string CardMessage
        {
            get { return _cardMessage; }
            set
            {
                _cardMessage = value;
                OnPropertyChanged("CardMessage");
            }
        }

        public BitmapImage CardPicture
        {
            get { return _cardPicture; }
            set
            {
                _cardPicture = value;
                OnPropertyChanged("CardPicture");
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

        public List<DateRangeChoice> DateRangeChoiceList
        {
            get { return Enum.GetValues(typeof(DateRangeChoice)).Cast<DateRangeChoice>().ToList(); }
        }

        /// <summary>
        /// The first day of the birthday range when specific dates are used.
        /// </summary>
        public DateTime? FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        public List<ClassGenderType> GenderList
        {
            get { return Enum.GetValues(typeof(ClassGenderType)).Cast<ClassGenderType>().ToList(); }
        }

        /// <summary>
        /// Printed before the child's name inside a birthday card, as in "Dear Anna Smith,".
        /// </summary>
        public string Greeting
        {
            get { return _greeting; }
            set
            {
                _greeting = value;
                OnPropertyChanged("Greeting");
            }
        }

        /// <summary>
        /// The kind of mail, as the windows' titles show it.
        /// </summary>
        public string Heading
        {
            get
            {
                if (TypeOfCard == MailType.Birthday)
                    return "Birthday Cards";
                return TypeOfCard == MailType.MissYou ? "Miss-You Cards" : "Mailing Labels";
            }
        }

        public bool IncludeInactive
        {
            get { return _includeInactive; }
            set
            {
                _includeInactive = value;
                OnPropertyChanged("IncludeInactive");
            }
        }

        public List<PaperType> PaperTypeList
        {
            get { return Enum.GetValues(typeof(PaperType)).Cast<PaperType>().ToList(); }
        }

        /// <summary>
        /// Whether Print and Preview include the cards (birthday and miss-you only).
        /// </summary>
        public bool PrintCards
        {
            get { return _printCards; }
            set
            {
                _printCards = value;
                OnPropertyChanged("PrintCards");
            }
        }

        /// <summary>
        /// Whether the card's front (the picture) is printed.
        /// </summary>
        public bool PrintFront
        {
            get { return _printFront; }
            set
            {
                _printFront = value;
                OnPropertyChanged("PrintFront");
            }
        }

        /// <summary>
        /// Whether the card's inside (the greeting and message) is printed.
        /// </summary>
        public bool PrintInside
        {
            get { return _printInside; }
            set
            {
                _printInside = value;
                OnPropertyChanged("PrintInside");
            }
        }

        /// <summary>
        /// Whether Print and Preview include the recipients' mailing labels; always true for
        /// mailing labels.
        /// </summary>
        public bool PrintMailingLabels
        {
            get { return _printMailingLabels; }
            set
            {
                _printMailingLabels = value;
                OnPropertyChanged("PrintMailingLabels");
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

        public List<CardModel> RecipientList
        {
            get { return _recipientList; }
            set
            {
                _recipientList = value;
                OnPropertyChanged("RecipientList");
            }
        }

        /// <summary>
        /// The card picture's name; setting it loads the picture, as BirthdayReminderViewModel does.
        /// </summary>
        public string SelectedCard
        {
            get { return _selectedCard; }
            set
            {
                _selectedCard = value;
                OnPropertyChanged("SelectedCard");

                var path = Path.Combine(CardFolder, value + ".png");
                CardPicture = File.Exists(path) ? new BitmapImage(new Uri(path, UriKind.Absolute)) : null;
            }
        }

        public Class SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                _selectedClass = value;
                OnPropertyChanged("SelectedClass");
            }
        }

        public DateRangeChoice SelectedDateRangeChoice
        {
            get { return _selectedDateRangeChoice; }
            set
            {
                _selectedDateRangeChoice = value;
                OnPropertyChanged("SelectedDateRangeChoice");
            }
        }

        public ClassGenderType SelectedGender
        {
            get { return _selectedGender; }
            set
            {
                _selectedGender = value;
                OnPropertyChanged("SelectedGender");
            }
        }

        /// <summary>
        /// The first free label (1 to 30, row by row) on the sheet; labels print from there on.
        /// </summary>
        public int SelectedLabel
        {
            get { return _selectedLabel; }
            set
            {
                _selectedLabel = value;
                OnPropertyChanged("SelectedLabel");
            }
        }

        public PaperType SelectedPaperType
        {
            get { return _selectedPaperType; }
            set
            {
                _selectedPaperType = value;
                OnPropertyChanged("SelectedPaperType");
            }
        }

        /// <summary>
        /// Selecting a program reloads its classes and resets the class to "All Classes".
        /// </summary>
        public Program SelectedProgram
        {
            get { return _selectedProgram; }
            set
            {
                _selectedProgram = value;
                OnPropertyChanged("SelectedProgram");
                LoadClassList();
            }
        }

        /// <summary>
        /// The card choices (picture, message, paper, front and inside): birthday and miss-you cards.
        /// </summary>
        public bool ShowCardChoices
        {
            get { return TypeOfCard != MailType.MailingLabels; }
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

        /// <summary>
        /// The birthday date range and the greeting: birthday cards.
        /// </summary>
        public bool ShowDateRange
        {
            get { return TypeOfCard == MailType.Birthday; }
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

        public bool ShowProgramList
        {
            get { return _showProgramList; }
            set
            {
                _showProgramList = value;
                OnPropertyChanged("ShowProgramList");
            }
        }

        /// <summary>
        /// The number of weeks missing: miss-you cards.
        /// </summary>
        public bool ShowWeeksMissing
        {
            get { return TypeOfCard == MailType.MissYou; }
        }

        /// <summary>
        /// The last day of the birthday range when specific dates are used.
        /// </summary>
        public DateTime? ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                OnPropertyChanged("ToDate");
            }
        }

        public MailType TypeOfCard
        {
            get { return _typeOfCard; }
            set
            {
                _typeOfCard = value;
                OnPropertyChanged("TypeOfCard");
                OnPropertyChanged("Heading");
                OnPropertyChanged("ShowCardChoices");
                OnPropertyChanged("ShowDateRange");
                OnPropertyChanged("ShowWeeksMissing");
            }
        }

        /// <summary>
        /// True for a predefined birthday range (SelectedDateRangeChoice), false for FromDate to
        /// ToDate.
        /// </summary>
        public bool UsePredefinedDates
        {
            get { return _usePredefinedDates; }
            set
            {
                _usePredefinedDates = value;
                OnPropertyChanged("UsePredefinedDates");
                OnPropertyChanged("UseSpecificDates");
            }
        }

        public bool UseSpecificDates
        {
            get { return !_usePredefinedDates; }
            set { UsePredefinedDates = !value; }
        }

        /// <summary>
        /// The window that opened this view model (the mailing label parameters window); it owns
        /// the recipient list.
        /// </summary>
        public Window View { get; set; }

        /// <summary>
        /// Miss-you cards go to children whose last check-in is at least this many weeks ago.
        /// </summary>
        public int WeeksMissing
        {
            get { return _weeksMissing; }
            set
            {
                _weeksMissing = value;
                OnPropertyChanged("WeeksMissing");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Finds the recipients the choices ask for and shows them in the recipient list window.
        /// </summary>
        public void DisplayLabelRecipients()
        {
            if (TypeOfCard == MailType.Birthday && UseSpecificDates && (FromDate == null || ToDate == null || FromDate > ToDate))
            {
                IxvotraMessageBox.ShowDialog("Please enter a 'From' date that is on or before the 'To' date.", "Invalid");
                return;
            }

            if (TypeOfCard == MailType.MissYou && WeeksMissing < 1)
            {
                IxvotraMessageBox.ShowDialog("Please enter the number of weeks missing (1 or more).", "Invalid");
                return;
            }

            LoadRecipients();

            if (RecipientList.Count == 0)
            {
                IxvotraMessageBox.ShowDialog("No one matches these choices.", "No Recipients");
                return;
            }

            ShowRecipientList();
        }

        /// <summary>
        /// Shows recipients found elsewhere (the children of the birthday reminder) in the
        /// recipient list window, with the choices of TypeOfCard loaded from the settings.
        /// </summary>
        public void DisplayRecipients(List<CardModel> recipients)
        {
            Initialize();
            RecipientList = recipients;
            ShowRecipientList();
        }

        /// <summary>
        /// Loads the program and class lists and the choices of TypeOfCard from the settings row.
        /// TypeOfCard must be set first.
        /// </summary>
        public void Initialize()
        {
            LoadProgramList();

            CardList = Directory.Exists(CardFolder)
                ? Directory.GetFiles(CardFolder, "*.png").Select(Path.GetFileNameWithoutExtension).OrderBy(name => name).ToList()
                : new List<string>();

            AppSettingsChildCheckIn settings;
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                settings = db.AppSettingsChildCheckIns.FirstOrDefault() ?? new AppSettingsChildCheckIn();
            }

            int programId, classNum;
            string cardName = null;
            switch (TypeOfCard)
            {
                case MailType.Birthday:
                    programId = settings.BirthdayCardsProgramId;
                    classNum = settings.BirthdayCardsClassNum;
                    IncludeInactive = settings.BirthdayCardsIncludeInactive;
                    UsePredefinedDates = settings.BirthdayCardsDateRangeType == (int)DateRangeType.Predefined;
                    SelectedDateRangeChoice = (DateRangeChoice)settings.BirthdayCardsPredefinedDateRangeChoice;
                    FromDate = settings.BirthdayFromDate ?? DateTime.Today;
                    ToDate = settings.BirthdayToDate ?? DateTime.Today.AddMonths(1);
                    cardName = settings.BirthdayCardFileName;
                    CardMessage = settings.BirthdayCardMessage;
                    Greeting = settings.Greeting;
                    SelectedPaperType = (PaperType)settings.BirthdayCardPaperType;
                    PrintFront = settings.PrintBirthdayCardFront;
                    PrintInside = settings.PrintBirthdayCardInside;
                    PrintCards = settings.BirthdayCardsPrintCards;
                    PrintMailingLabels = settings.BirthdayCardsPrintMailingLabels;
                    break;
                case MailType.MissYou:
                    programId = settings.MissYouCardsProgramId;
                    classNum = settings.MissYouCardsClassNum;
                    IncludeInactive = settings.MissYouCardsIncludeInactive;
                    WeeksMissing = settings.NumWeeksMissingForMissYouCards;
                    cardName = settings.MissYouCardFileName;
                    CardMessage = settings.MissYouCardMessage;
                    SelectedPaperType = (PaperType)settings.MissYouCardPaperType;
                    PrintFront = settings.PrintMissYouCardFront;
                    PrintInside = settings.PrintMissYouCardInside;
                    PrintCards = settings.MissYouCardsPrintCards;
                    PrintMailingLabels = settings.MissYouCardsPrintMailingLabels;
                    break;
                default:
                    programId = settings.MailingLabelsProgramId;
                    classNum = settings.MailingLabelsClassNum;
                    IncludeInactive = settings.MailingLabelsIncludeInactive;
                    SelectedGender = (ClassGenderType)settings.MailingLabelsGenderType;
                    PrintMailingLabels = true;
                    break;
            }

            SelectedLabel = settings.MailingLabelPosition >= 1 && settings.MailingLabelPosition <= LabelsPerSheet ? settings.MailingLabelPosition : 1;
            SelectedCard = CardList.Contains(cardName) ? cardName : CardList.FirstOrDefault();
            SelectedProgram = ProgramList.FirstOrDefault(program => program.ProgramId == programId) ?? ProgramList.First();
            SelectedClass = ClassList.FirstOrDefault(classItem => classItem.ClassNum == classNum) ?? ClassList.First();
        }

        /// <summary>
        /// Shows the cards and labels that Print would print, in a window of pages.
        /// </summary>
        public void Preview()
        {
            if (!CanPrint())
                return;

            var document = new FlowDocument { ColumnWidth = PageWidth, PageWidth = PageWidth, PageHeight = PageHeight, PagePadding = new Thickness(0) };
            if (TypeOfCard != MailType.MailingLabels && PrintCards)
                document.Blocks.Add(BuildCardPages());
            if (PrintMailingLabels)
                document.Blocks.Add(BuildLabelPages());

            new Window
            {
                Title = "Preview - " + Heading,
                Owner = _recipientListWindow ?? View,
                Width = 700,
                Height = 900,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Content = new FlowDocumentPageViewer { Document = document }
            }.ShowDialog();
        }

        /// <summary>
        /// Prints the cards (then records a birthday card's printed date on the child) and the
        /// mailing labels, from the selected label position on.
        /// </summary>
        public void Print()
        {
            if (!CanPrint())
                return;

            if (TypeOfCard != MailType.MailingLabels && PrintCards)
            {
                // Half-page cards with both sides print the inside on the back of the sheet.
                var duplex = SelectedPaperType == PaperType.Half && PrintFront && PrintInside;
                if (PrintingHelper.PrintCards(BuildCardPages(), Heading, duplex) && TypeOfCard == MailType.Birthday)
                    RecordBirthdayCardsPrinted();
            }

            if (PrintMailingLabels)
                PrintingHelper.PrintCards(BuildLabelPages(), "Mailing Labels", false);
        }

        /// <summary>
        /// Writes the choices of TypeOfCard and the label position to the settings row.
        /// </summary>
        public void SaveSettings()
        {
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var settings = db.AppSettingsChildCheckIns.FirstOrDefault();
                if (settings == null)
                    return;

                var programId = SelectedProgram == null ? -1 : SelectedProgram.ProgramId;
                var classNum = SelectedClass == null ? -1 : SelectedClass.ClassNum;
                switch (TypeOfCard)
                {
                    case MailType.Birthday:
                        settings.BirthdayCardsProgramId = programId;
                        settings.BirthdayCardsClassNum = classNum;
                        settings.BirthdayCardsIncludeInactive = IncludeInactive;
                        settings.BirthdayCardsDateRangeType = (int)(UsePredefinedDates ? DateRangeType.Predefined : DateRangeType.SpecificDates);
                        settings.BirthdayCardsPredefinedDateRangeChoice = (int)SelectedDateRangeChoice;
                        settings.BirthdayFromDate = FromDate;
                        settings.BirthdayToDate = ToDate;
                        settings.BirthdayCardFileName = SelectedCard;
                        settings.BirthdayCardMessage = CardMessage;
                        settings.Greeting = Greeting;
                        settings.BirthdayCardPaperType = (short)SelectedPaperType;
                        settings.PrintBirthdayCardFront = PrintFront;
                        settings.PrintBirthdayCardInside = PrintInside;
                        settings.BirthdayCardsPrintCards = PrintCards;
                        settings.BirthdayCardsPrintMailingLabels = PrintMailingLabels;
                        break;
                    case MailType.MissYou:
                        settings.MissYouCardsProgramId = programId;
                        settings.MissYouCardsClassNum = classNum;
                        settings.MissYouCardsIncludeInactive = IncludeInactive;
                        settings.NumWeeksMissingForMissYouCards = (short)WeeksMissing;
                        settings.MissYouCardFileName = SelectedCard;
                        settings.MissYouCardMessage = CardMessage;
                        settings.MissYouCardPaperType = (short)SelectedPaperType;
                        settings.PrintMissYouCardFront = PrintFront;
                        settings.PrintMissYouCardInside = PrintInside;
                        settings.MissYouCardsPrintCards = PrintCards;
                        settings.MissYouCardsPrintMailingLabels = PrintMailingLabels;
                        break;
                    default:
                        settings.MailingLabelsProgramId = programId;
                        settings.MailingLabelsClassNum = classNum;
                        settings.MailingLabelsIncludeInactive = IncludeInactive;
                        settings.MailingLabelsGenderType = (int)SelectedGender;
                        break;
                }
                settings.MailingLabelPosition = SelectedLabel;
                db.SaveChanges();
            }
        }

        public void SelectOrUnselectAll(bool selectAll)
        {
            foreach (var recipient in RecipientList)
                recipient.IsSelected = selectAll;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The BirthdayCardImages folder beside the program.
        /// </summary>
        private static string CardFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "BirthdayCardImages"); }
        }

        /// <summary>
        /// Checks that something is selected and there is something to print.
        /// </summary>
        private bool CanPrint()
        {
            if (!RecipientList.Any(recipient => recipient.IsSelected))
            {
                IxvotraMessageBox.ShowDialog("Please select one or more recipients.", "Invalid");
                return false;
            }

            if (TypeOfCard != MailType.MailingLabels)
            {
                if (!PrintCards && !PrintMailingLabels)
                {
                    IxvotraMessageBox.ShowDialog("Please choose to print the cards, the mailing labels or both.", "Invalid");
                    return false;
                }

                if (PrintCards && !PrintFront && !PrintInside)
                {
                    IxvotraMessageBox.ShowDialog("Please choose to print the front of the card, the inside or both.", "Invalid");
                    return false;
                }

                if (PrintCards && PrintFront && CardPicture == null)
                {
                    IxvotraMessageBox.ShowDialog("Please choose a card picture.", "Invalid");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// One sheet per selected recipient. A half-page card (folded once across the middle) has
        /// the picture on the lower half of the front page and the message on the lower half of the
        /// inside page. A quarter-page card (folded twice) prints on one side: the picture in the
        /// lower right quarter and the message upside down in the upper left quarter, which is the
        /// inside right panel once folded.
        /// </summary>
        private Section BuildCardPages()
        {
            var section = new Section();
            foreach (var recipient in RecipientList.Where(recipient => recipient.IsSelected))
            {
                if (SelectedPaperType == PaperType.Half)
                {
                    if (PrintFront)
                        section.Blocks.Add(Page(CardPart(CardFront(), PageWidth, 0, PageHeight / 2, false)));
                    if (PrintInside)
                        section.Blocks.Add(Page(CardPart(CardInside(recipient), PageWidth, 0, PageHeight / 2, false)));
                }
                else
                {
                    var sheet = new Canvas();
                    if (PrintFront)
                        sheet.Children.Add(CardPart(CardFront(), PageWidth / 2, PageWidth / 2, PageHeight / 2, false));
                    if (PrintInside)
                        sheet.Children.Add(CardPart(CardInside(recipient), PageWidth / 2, 0, 0, true));
                    section.Blocks.Add(Page(sheet));
                }
            }
            return section;
        }

        /// <summary>
        /// The selected recipients' labels, from SelectedLabel on, 30 to a sheet, row by row.
        /// </summary>
        private Section BuildLabelPages()
        {
            var section = new Section();
            Canvas sheet = null;
            var position = SelectedLabel - 1;
            foreach (var recipient in RecipientList.Where(recipient => recipient.IsSelected))
            {
                if (sheet == null || position == LabelsPerSheet)
                {
                    sheet = new Canvas();
                    section.Blocks.Add(Page(sheet));
                    if (position == LabelsPerSheet)
                        position = 0;
                }

                // Each line keeps within the label, its width less the margins, and is trimmed there.
                var label = new StackPanel { Width = LabelWidth - 12 - 6, Height = LabelHeight, Margin = new Thickness(12, 10, 6, 0) };
                label.Children.Add(new TextBlock { Text = recipient.Name, TextTrimming = TextTrimming.CharacterEllipsis });
                label.Children.Add(new TextBlock { Text = recipient.Address, TextTrimming = TextTrimming.CharacterEllipsis });
                label.Children.Add(new TextBlock { Text = string.Format("{0}, {1} {2}", recipient.City, recipient.State, recipient.ZipCode), TextTrimming = TextTrimming.CharacterEllipsis });
                Canvas.SetLeft(label, LabelLeftMargin + position % 3 * (LabelWidth + LabelColumnGap));
                Canvas.SetTop(label, LabelTopMargin + position / 3 * LabelHeight);
                sheet.Children.Add(label);
                position++;
            }
            return section;
        }

        private UIElement CardFront()
        {
            return new Image { Source = CardPicture, Stretch = Stretch.Uniform, Margin = new Thickness(40) };
        }

        private UIElement CardInside(CardModel recipient)
        {
            var inside = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(40) };
            if (TypeOfCard == MailType.Birthday && !string.IsNullOrWhiteSpace(Greeting))
                inside.Children.Add(new TextBlock { Text = string.Format("{0} {1},", Greeting.Trim(), recipient.Name), FontSize = 24, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 20) });
            inside.Children.Add(new TextBlock { Text = CardMessage, FontSize = 24, TextWrapping = TextWrapping.Wrap, TextAlignment = TextAlignment.Center });
            return inside;
        }

        /// <summary>
        /// A half-page-high part of a card for a page canvas, at (left, top), turned upside down
        /// when asked.
        /// </summary>
        private static UIElement CardPart(UIElement content, double width, double left, double top, bool upsideDown)
        {
            var part = new Border { Width = width, Height = PageHeight / 2, Child = content };
            if (upsideDown)
                part.RenderTransform = new RotateTransform(180, width / 2, PageHeight / 2 / 2);
            Canvas.SetLeft(part, left);
            Canvas.SetTop(part, top);
            return part;
        }

        /// <summary>
        /// A block holding one whole page: a canvas, or a single card part placed on one.
        /// </summary>
        private static Block Page(UIElement content)
        {
            var sheet = content as Canvas ?? new Canvas { Children = { content } };
            return new BlockUIContainer(new Border { Width = PageWidth, Height = PageHeight - 2, Child = sheet }) { Margin = new Thickness(0), Padding = new Thickness(0) };
        }

        private static string FamilyLabelName(Family family)
        {
            if (string.IsNullOrWhiteSpace(family.Name2))
                return string.Format("{0} {1}", family.Name1, family.FamilyName);
            if (string.IsNullOrWhiteSpace(family.Guardian2LastName) || family.Guardian2LastName == family.FamilyName)
                return string.Format("{0} and {1} {2}", family.Name1, family.Name2, family.FamilyName);
            return string.Format("{0} {1} and {2} {3}", family.Name1, family.FamilyName, family.Name2, family.Guardian2LastName);
        }

        /// <summary>
        /// Whether the birthday (month and day) falls between from and to in any year the range
        /// spans; a 29 February birthday counts as the 28th in other years.
        /// </summary>
        private static bool IsBirthdayInRange(DateTime dateOfBirth, DateTime from, DateTime to)
        {
            for (var year = from.Year; year <= to.Year; year++)
            {
                var birthday = new DateTime(year, dateOfBirth.Month, Math.Min(dateOfBirth.Day, DateTime.DaysInMonth(year, dateOfBirth.Month)));
                if (birthday >= from.Date && birthday <= to.Date)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the child passes the program, class and gender choices. With a class chosen the
        /// child must fit it today; with only a program chosen, one of the program's classes.
        /// </summary>
        private bool IsChildChosen(Child child)
        {
            if (SelectedGender != ClassGenderType.Both && child.Gender != (short)SelectedGender)
                return false;

            if (SelectedClass != null && SelectedClass.ClassNum != -1)
                return HelperFunctions.IsChildInClass(DateTime.Today, SelectedClass, child.DOB, (GenderType)child.Gender, (GradeType)child.Grade);
            if (SelectedProgram == null || SelectedProgram.ProgramId == -1)
                return true;

            return ClassList.Where(classItem => classItem.ClassNum != -1).Any(classItem => HelperFunctions.IsChildInClass(DateTime.Today, classItem, child.DOB, (GenderType)child.Gender, (GradeType)child.Grade));
        }

        private void LoadClassList()
        {
            if (SelectedProgram == null)
                return;

            var classList = new List<Class> { new Class { ClassName = AllClassesText, ClassNum = -1 } };
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                var programId = SelectedProgram.ProgramId;
                classList.AddRange(db.Classes.Where(classItem => !classItem.IsInactive && (programId == -1 || classItem.ProgramId == programId))
                    .OrderBy(classItem => classItem.ClassName).ToList());
            }

            ClassList = classList;
            SelectedClass = ClassList.First();
        }

        private void LoadProgramList()
        {
            var programList = new List<Program> { new Program { ProgramName = AllProgramsText, ProgramId = -1 } };
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                programList.AddRange(db.Programs.OrderBy(program => program.ProgramName).ToList());
            }
            ProgramList = programList;
        }

        /// <summary>
        /// Fills RecipientList, every row selected: the children with a birthday in the range or
        /// not seen for WeeksMissing weeks, or the families for mailing labels.
        /// </summary>
        private void LoadRecipients()
        {
            var recipients = new List<CardModel>();
            var includeInactive = IncludeInactive;
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                if (TypeOfCard == MailType.MailingLabels)
                {
                    var filtered = SelectedGender != ClassGenderType.Both || (SelectedProgram != null && SelectedProgram.ProgramId != -1) || (SelectedClass != null && SelectedClass.ClassNum != -1);
                    var families = db.Families.Include("Children").Where(family => includeInactive || !family.InactiveCCI)
                        .OrderBy(family => family.FamilyName).ThenBy(family => family.Name1).ToList();
                    recipients.AddRange(families.Where(family => !filtered || family.Children.Any(IsChildChosen)).Select(family => new CardModel
                    {
                        Name = FamilyLabelName(family),
                        Address = family.Address,
                        City = family.City,
                        State = family.State,
                        ZipCode = family.ZipCode,
                        FamilyNum = family.FamilyNum,
                        IsSelected = true
                    }));
                }
                else
                {
                    var children = db.Children.Include("Family").Where(child => includeInactive || !child.Family.InactiveCCI);
                    if (TypeOfCard == MailType.MissYou)
                    {
                        var lastSeenBefore = DateTime.Today.AddDays(-7 * WeeksMissing);
                        children = children.Where(child => child.ChildCheckIns.Any() && !child.ChildCheckIns.Any(checkIn => checkIn.CheckInDate >= lastSeenBefore));
                    }

                    var childList = children.OrderBy(child => child.LastName).ThenBy(child => child.FirstName).ToList().Where(IsChildChosen);
                    if (TypeOfCard == MailType.Birthday)
                    {
                        DateTime from, to;
                        if (UsePredefinedDates)
                            HelperFunctions.GetDateRange(SelectedDateRangeChoice, DateTime.Today, out from, out to);
                        else
                        {
                            from = FromDate.Value;
                            to = ToDate.Value;
                        }
                        childList = childList.Where(child => IsBirthdayInRange(child.DOB, from, to));
                    }

                    recipients.AddRange(childList.Select(child => new CardModel
                    {
                        Name = string.Format("{0} {1}", child.FirstName, child.LastName),
                        Address = child.Family.Address,
                        City = child.Family.City,
                        State = child.Family.State,
                        ZipCode = child.Family.ZipCode,
                        BirthDate = child.DOB,
                        PrintedDate = child.BirthdayCardPrintedDate,
                        ChildId = child.ChildNum,
                        FamilyNum = child.FamilyNum,
                        IsSelected = true
                    }));
                }
            }
            RecipientList = recipients;
        }

        /// <summary>
        /// Stores today as the birthday card printed date of each selected child.
        /// </summary>
        private void RecordBirthdayCardsPrinted()
        {
            using (var db = new IXVOTRAEntities(GlobalVariables.ConnectionString))
            {
                foreach (var recipient in RecipientList.Where(recipient => recipient.IsSelected && recipient.ChildId > 0))
                {
                    var child = db.Children.Find(recipient.ChildId);
                    if (child == null)
                        continue;
                    child.BirthdayCardPrintedDate = DateTime.Today;
                    recipient.PrintedDate = DateTime.Today;
                }
                db.SaveChanges();
            }
        }

        private void ShowRecipientList()
        {
            _recipientListWindow = new RecipientListWindow { Owner = View, DataContext = this };
            _recipientListWindow.ShowDialog();
            _recipientListWindow = null;
        }

        #endregion
    }
}
