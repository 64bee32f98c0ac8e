/*
 * Temporary worker badge control whose print layout can bind to a worker model and the global
 * barcode flag. Setting BadgeWorkerModel stores it and raises PropertyChanged so the bound layout
 * refreshes. UIElementToPrint supplies that layout with this control as its data context.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Models;


namespace ChildCheckIn.Views
{
    public partial class TemporaryWorkerBadge : UserControl, IBadge, INotifyPropertyChanged
    {
		/// <summary>
		/// Backing store for BadgeWorkerModel; it stays null until a caller sets the property.
		/// </summary>
		private WorkerModel _badgeWorkerModel;

		#region Implemented IBadgeInterface

	    public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Called when [property changed].
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		protected void OnPropertyChanged(string propertyName)
		{
			// Local copy of the delegate so the null check and the invocation see the same
			// subscribers.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public System.Collections.Generic.List<ChildModel> ChildList
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public ChildModel BadgeChildModel
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		public FamilyModel BadgeFamilyModel
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		public WorkerModel BadgeWorkerModel
		{
			get { return _badgeWorkerModel; }
			set
			{
				_badgeWorkerModel = value;
				OnPropertyChanged("BadgeWorkerModel");
			}
		}
		public bool PrintBarcode
		{
			// Read from the global setting on each access; since no change notification is raised
			// for it, a bound element picks up a new global value only when it reads again.
			get { return GlobalVariables.PrintBarcode; }
		}

		#endregion

		public TemporaryWorkerBadge()
		{
			InitializeComponent();
		}

	    public System.Windows.UIElement UIElementToPrint
	    {
		    get
		    {
			    // Detaching first and then setting DataContext to this lets the layout's bindings
			    // resolve against this badge's properties.
			    RemoveLogicalChild(printLayoutWorkerBadge);
			    printLayoutWorkerBadge.DataContext = this;
				return printLayoutWorkerBadge;
		    }
	    }
	}
}
