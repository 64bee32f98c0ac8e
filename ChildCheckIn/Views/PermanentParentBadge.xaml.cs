/*
 * Backs a permanent parent badge with data and exposes its print layout. Setting ChildList sorts
 * the list by first name before raising PropertyChanged, so the badge shows the children
 * alphabetically. The other setters just store the value and notify. When the print layout is
 * requested, it is taken out of this control's logical tree and bound to this control through its
 * DataContext.
 */
using ChildCheckIn.Helpers;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Models;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System;

namespace ChildCheckIn.Views
{
    /// <summary>
    /// Interaction logic for PermanentParentBadge.xaml
    /// </summary>
    public partial class PermanentParentBadge : UserControl, IBadge, INotifyPropertyChanged
    {

        #region properties
        private List<ChildModel> _childList;
        private ChildModel _badgeChildModel;
        private FamilyModel _badgeFamilyModel;
        private WorkerModel _badgeWorkerModel;
        public List<ChildModel> ChildList
        {
            get { return _childList; }
            set {
                _childList = value;
                if (_childList != null)
                {
                    // The sort happens in place, so the list object passed in is reordered too.
                    // Each child needs a non-null FirstName or CompareTo throws. Names compare
                    // with culture-sensitive string ordering, so "Anna" sorts before "ben".
                    _childList.Sort(delegate(ChildModel x, ChildModel y)
                    {
                        return x.FirstName.CompareTo(y.FirstName);
                    });
                }
                OnPropertyChanged("ChildList"); 
            }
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

        public PermanentParentBadge()
        {
            InitializeComponent();
        }
        public bool PrintBarcode { get { return GlobalVariables.PrintBarcode; } }

        public UIElement UIElementToPrint
        {
            // Return the UIElement to print
            get
            {
                // Remove from UI, so that we can print
                this.RemoveLogicalChild(printLayoutParentBadge);
                // Setting DataContext after detaching makes the layout's bindings resolve against
                // this control's properties, even once the layout is printed on its own.
                printLayoutParentBadge.DataContext = this;
                return printLayoutParentBadge;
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
