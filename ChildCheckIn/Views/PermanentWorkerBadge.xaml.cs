/*
 * Badge control for a permanent worker that holds a child list and child, family and worker models
 * for a print layout to bind to. Each model setter stores the value and raises PropertyChanged
 * under the property's name so bound elements refresh. UIElementToPrint hands out the layout
 * element with this control as its data context, so models set later still reach it through change
 * notifications.
 */
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Models;


namespace ChildCheckIn.Views
{
    public partial class PermanentWorkerBadge : UserControl, IBadge, INotifyPropertyChanged
    {
	    #region Implemented IBadgeInterface
		private List<ChildModel> _childList;
	    private ChildModel _badgeChildModel;
	    private FamilyModel _badgeFamilyModel;
	    private WorkerModel _badgeWorkerModel;

		public List<ChildModel> ChildList
		{
			get { return _childList; }
			// Raises PropertyChanged on every assignment, even when the same list is assigned
			// again; the name string must match the property name exactly for bindings to update.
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
		    set {_badgeWorkerModel = value; OnPropertyChanged("BadgeWorkerModel"); }
	    }

	    #endregion
		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate to a local keeps the null check and the call on the same
			// invocation list, even if a handler is removed in between.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

        public PermanentWorkerBadge()
        {
            InitializeComponent();
        }

	    public bool PrintBarcode
	    {
		    get { return GlobalVariables.PrintBarcode; }
	    }

	    public UIElement UIElementToPrint
	    {
		    get
		    {
			    // Detaches the layout from this control's logical tree and makes this badge its
			    // data context, so its bindings resolve against the badge's properties; each read
			    // repeats both steps.
			    RemoveLogicalChild(printLayoutWorkerBadge);
			    printLayoutWorkerBadge.DataContext = this;
			    return printLayoutWorkerBadge;
		    }
	    }
    }
}
