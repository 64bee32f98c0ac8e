/*
 * Holds the state of a print preview window and sends either badges or a family information form
 * to PrintingHelper. Each stored property raises a change notification through OnPropertyChanged
 * so the bound view updates. Setting WindowHeight or WindowWidth recenters the window over
 * View.Owner by recomputing WindowLeft and WindowTop with CalculateCoordinate. Print picks its
 * branch from ReportChoice, and only the badge branch records its outcome in Printed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using ChildCheckIn.Helpers;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Views;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    public class PreviewPrintJobViewModel : BindableClassBase 
    {
        #region Private Fields
        private List<IBadge> _badgeList;
        private bool _displayNumCopies;
        private bool _displayPrintOption;
        /// <summary>
        /// Starts at one, so the family form prints a single copy unless the view changes it; the
        /// badge path never reads this value.
        /// </summary>
        private int _numCopies = 1;
        private string _printButtonTooltip = "Print the Badges";
        private List<UIElement> _printList;
        /// <summary>
        /// These defaults apply until a WindowHeight or WindowWidth assignment recenters the
        /// window; left and top stay at 600 until then.
        /// </summary>
        private double _windowHeight = 600.0;
        private double _windowWidth = 600.0;
        private double _windowLeft = 600;
        private double _windowTop = 600;
        #endregion

        //Public Members
        #region Public Properties      
        public List<IBadge> BadgeList
        {
            get { return _badgeList; }
            set
            {
                _badgeList = value;
                OnPropertyChanged("BadgeList");
            }
        }
        public bool DisplayNumCopies
        {
            get { return _displayNumCopies; }
            set
            {
                _displayNumCopies = value;
                OnPropertyChanged("DisplayNumCopies");
            }
        }
        public bool DisplayPrintOption
        {
            get { return _displayPrintOption; }
            set
            {
                _displayPrintOption = value;
                OnPropertyChanged("DisplayPrintOption");
            }
        }
        public int NumCopies
        {
            get { return _numCopies; }
            set
            {
                _numCopies = value;
                OnPropertyChanged("NumCopies");
            }
        }
        public string PrintButtonTooltip
        {
            get { return _printButtonTooltip; }
            set
            {
                _printButtonTooltip = value;
                OnPropertyChanged("PrintButtonTooltip");
            }
        }
        public bool Printed { get; set; }
        public List<UIElement> PrintList
        {
            get { return _printList; }
            set
            {
                _printList = value;
                OnPropertyChanged("PrintList");
            }
        }
        /// <summary>
        /// Chooses the branch in Print: FamilyInfoForm prints the family form, and every other
        /// value prints BadgeList.
        /// </summary>
        public ReportChoice ReportChoice { get; set; }
        public PreviewPrintJobWindow View { get; set; }
        public double WindowHeight
        {
            get { return _windowHeight; }
            set
            {
                _windowHeight = value;
                OnPropertyChanged("WindowHeight");
                // Both coordinates are recomputed because a change in either dimension moves the
                // center. This reads View.Owner, so View and its owner must be set before either
                // size setter runs.
                WindowLeft = CalculateCoordinate(View.Owner.Left, View.Owner.Width, WindowWidth);
                WindowTop = CalculateCoordinate(View.Owner.Top, View.Owner.Height, WindowHeight);
            }
        }
        public double WindowLeft
        {
            get { return _windowLeft; }
            set
            {
                _windowLeft = value;
                OnPropertyChanged("WindowLeft");
            }
        }
        public double WindowTop
        {
            get { return _windowTop; }
            set
            {
                _windowTop = value;
                OnPropertyChanged("WindowTop");
            }
        }
        public double WindowWidth
        {
            get { return _windowWidth; }
            set
            {
                _windowWidth = value;
                OnPropertyChanged("WindowWidth");
                // Same recentering as in WindowHeight, using the new width and the current height.
                WindowLeft = CalculateCoordinate(View.Owner.Left, View.Owner.Width, WindowWidth);
                WindowTop = CalculateCoordinate(View.Owner.Top, View.Owner.Height, WindowHeight);
            }
        }
        #endregion

        //Piblic Methods
        #region Public Methods       
        public void Print()
        {
            switch (ReportChoice)
            {
                case ReportChoice.FamilyInfoForm:
                    // Each call builds a fresh FamilyInfoForm and wraps its printable element as
                    // the only block in the section.
                    var section = new Section();

                    var ele = new FamilyInfoForm();

                    // The cast throws InvalidCastException if UIElementToPrint is not a Grid.
                    var toPrint = (System.Windows.Controls.Grid) ele.UIElementToPrint;

                    section.Blocks.Add(new BlockUIContainer(toPrint));

                    // Only this path passes NumCopies to the helper.
                    PrintingHelper.PrintFamilyInfoForm(section, NumCopies);
                    break;
                default:
                    section = new Section();

                    // Each badge becomes its own block, in list order. A null BadgeList throws
                    // here, and an empty one sends an empty section to the helper.
                    foreach (var badge in BadgeList)
                    {
                        section.Blocks.Add(new BlockUIContainer(badge.UIElementToPrint));
                    }

                    // Set only when the badges went to a printer, so a cancelled print dialog or a
                    // failure leaves Printed false. The family form path never sets it.
                    Printed = PrintingHelper.PrintPermanentBadges(section);
                    break;
            }
        }
        #endregion
        //Private Methods
        #region Private Methods 
        private static double CalculateCoordinate(double parentCoordinate, double parentSize, double thisSize)
        {
            // Centers along one axis. For example, owner left 100, owner width 1000 and window
            // width 600 give 100 + (1000 - 600) / 2 = 300. A window larger than its owner gets a
            // coordinate before the owner's edge.
            return parentCoordinate + (parentSize - thisSize) / 2;
        }
        #endregion
    }
}
