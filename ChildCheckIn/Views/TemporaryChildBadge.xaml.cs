/*
 * Temporary child badge control that exposes a child list, child and family models, a notification
 * id and two print flags for a print layout to bind to. Settable properties store the value and
 * raise PropertyChanged under their own name, while the flags are read straight from global
 * settings. UIElementToPrint returns the layout element bound to this control.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using ChildCheckIn.Interfaces;
using ChildCheckIn.Models;


namespace ChildCheckIn.Views
{
	public partial class TemporaryChildBadge : UserControl, IBadge, INotifyPropertyChanged
	{
		#region Implemented IBadgeInterface

		private System.Collections.Generic.List<ChildModel> _childList;
		private ChildModel _badgeChildModel;
		private FamilyModel _badgeFamilyModel;

		public System.Collections.Generic.List<ChildModel> ChildList
		{
			get { return _childList; }
			set
			{
				_childList = value;
				OnPropertyChanged("ChildList");
			}
		}
		public ChildModel BadgeChildModel
		{
			get { return _badgeChildModel; }
			set
			{
				_badgeChildModel = value;
				OnPropertyChanged("BadgeChildModel");
			}
		}
		public FamilyModel BadgeFamilyModel
		{
			get { return _badgeFamilyModel; }
			set
			{
				_badgeFamilyModel = value;
				OnPropertyChanged("BadgeFamilyModel");
			}
		}
		public WorkerModel BadgeWorkerModel
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		private string _notificationId;
		/// <summary>
		/// Gets or sets NotificationId.
		/// </summary>
		public string NotificationId
		{
			get { return _notificationId; }
			set
			{
				// No equality check is made, so assigning the same id again still raises a change
				// notification.
				_notificationId = value;
				OnPropertyChanged("NotificationId");
			}
		}
		public bool PrintBarcode
		{
			get { return GlobalVariables.PrintBarcode; }
		}

		/// <summary>
		/// Like PrintBarcode, this is read live from the global settings and never announced
		/// through PropertyChanged, so the layout only sees the value present when its binding
		/// reads it.
		/// </summary>
		public bool PrintChildsPhoto
		{
			get { return GlobalVariables.PrintChildsPhoto; }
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
			// The local copy keeps the null check and the invocation on the same set of
			// subscribers.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public TemporaryChildBadge()
		{
			InitializeComponent();
		}

		public System.Windows.UIElement UIElementToPrint
		{
			get
			{
				// The element is detached from this control's logical tree and given the badge as
				// data context before it is returned, so its bindings read the properties above.
				RemoveLogicalChild(printLayoutChildBadge);
				printLayoutChildBadge.DataContext = this;
				return printLayoutChildBadge;
			}
		}
	}
}
