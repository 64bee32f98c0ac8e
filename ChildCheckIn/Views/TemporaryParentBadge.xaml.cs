/*
 * Backs a temporary parent badge, which carries child and family data but no worker. ChildList is
 * sorted by first name when it is assigned, and every setter raises PropertyChanged for the
 * bindings. Requesting the print layout detaches it from the logical tree and makes this control
 * its DataContext.
 */
using ChildCheckIn.Helpers;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ChildCheckIn.Views
{
    /// <summary>
    /// Interaction logic for TemporaryParentBadge.xaml
    /// </summary>
    public partial class TemporaryParentBadge : UserControl, IBadge, INotifyPropertyChanged
    {
        #region properties
        private List<ChildModel> _childList;
        private ChildModel _badgeChildModel;
        private FamilyModel _badgeFamilyModel;
        public List<ChildModel> ChildList
        {
            get { return _childList; }
            set
            {
                _childList = value;
                if (_childList != null)
                {
                    // The list is sorted in place. A null list skips the sort, an empty list
                    // leaves nothing to compare, and a child with a null FirstName makes CompareTo
                    // throw.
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
        //not used for these badges
        public WorkerModel BadgeWorkerModel
        {
            // Reads always return null and writes are dropped, so a caller can assign a worker
            // without error while bindings see nothing.
            get { return null; }
            set { }
        }

        public TemporaryParentBadge()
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
                printLayoutParentBadge.DataContext = this;
                return printLayoutParentBadge;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event field is null, so this check avoids a
            // NullReferenceException. The name passed in must match the property name for WPF
            // bindings to refresh.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
}
