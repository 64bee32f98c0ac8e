/*
 * Holds the data for a child's permanent badge and hands its print layout to the printer. A caller
 * assigns the child list and the child, family and worker models. Each setter stores the value and
 * raises PropertyChanged so XAML bindings refresh. When the print layout is requested, it is
 * detached from this control's logical tree and given this control as its DataContext, so its
 * bindings read these same properties.
 */
using ChildCheckIn.Helpers;
using System.ComponentModel;
using System.Windows.Controls;
using ChildCheckIn.Models;
using ChildCheckIn.Interfaces;
using System.Windows;
using System.Collections.Generic;

namespace ChildCheckIn.Views
{
    /// <summary>
    /// Interaction logic for PermanentChildBadge.xaml
    /// </summary>
    public partial class PermanentChildBadge : UserControl, IBadge, INotifyPropertyChanged
    {
        private List<ChildModel> _childList;
        private ChildModel _badgeChildModel;
        private FamilyModel _badgeFamilyModel;
        private WorkerModel _badgeWorkerModel;
        /// <summary>
        /// Unlike the parent badges, this setter keeps the list in the order it was given and does
        /// no sorting.
        /// </summary>
        public List<ChildModel> ChildList
        {
            get { return _childList; }
            set { _childList = value; OnPropertyChanged("ChildList"); }
        }


        public ChildModel BadgeChildModel
        {
            get { return _badgeChildModel; }
            set { _badgeChildModel = value; OnPropertyChanged("BadgeChildModel"); }
        }

        public FamilyModel BadgeFamilyModel
        {
            get { return _badgeFamilyModel; }
            set { _badgeFamilyModel = value; OnPropertyChanged("BadgeFamilyModel"); }
        }

        public WorkerModel BadgeWorkerModel
        {
            get { return _badgeWorkerModel; }
            set { _badgeWorkerModel = value; OnPropertyChanged("BadgeWorkerModel"); }
        }

        public PermanentChildBadge()
        {
            InitializeComponent();

        }
        #region properties
        /// <summary>
        /// These flags are read from GlobalVariables on every get and raise no change event, so a
        /// binding picks up a new setting only when it re-reads the value.
        /// </summary>
        public bool PrintBarcode{ get { return GlobalVariables.PrintBarcode; } }
        public bool PrintChildsPhoto { get { return GlobalVariables.PrintChildsPhoto; } }

        public UIElement UIElementToPrint
        {
            // Return the UIElement to print
            get
            {
                // Remove from UI, so that we can print
                this.RemoveLogicalChild(printLayoutChildBadge);
                printLayoutChildBadge.DataContext = this;
                return printLayoutChildBadge;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
}
