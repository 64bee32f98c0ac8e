using System;

namespace ChildCheckIn
{
	// ReSharper disable once BuiltInTypeReferenceStyle
	/// <summary>
	/// Class that holds data to be transferred via the CheckInChanged event
	/// </summary>
	public class CheckInChangedEventArgs : EventArgs
	{
		#region Properties
		/// <summary>
		/// If the CheckIn or CheckOut method was fired
		/// </summary>
		public bool CheckInFiredEvent { get; set; }

		/// <summary>
		/// If CheckIn button was fired
		/// </summary>
		public bool CheckedIn { get; set; }

		/// <summary>
		/// If CheckOut button was fired
		/// </summary>
		public bool CheckedOut { get; set; }

		/// <summary>
		/// The ChildID for the person being checked in or out
		/// </summary>
		public Int32 ChildId { get; set; }
		/// <summary>
		/// The FamilyID of the person being checked in or out
		/// </summary>
		public String FamilyId { get; set; }
		#endregion
	}

	/// <summary>
	/// Class that holds the progress value set in the background routine
	/// </summary>
	public class ProgressChangedEventArgs : EventArgs
	{
		#region Properties
		/// <summary>
		/// Current progress indicator position
		/// </summary>
		public Double ProgressValue { get; set; }
		#endregion
	}

	/// <summary>
	/// Class that holds data to be transferred via the WorkerCheckInChanged event
	/// </summary>
	public class WorkerCheckInChangedEventArgs : EventArgs
	{
		#region Properties
		/// <summary>
		/// If the CheckIn or CheckOut method was fired
		/// </summary>
		public bool CheckInFiredEvent { get; set; }

		/// <summary>
		/// If CheckIn button was fired
		/// </summary>
		public bool CheckedIn { get; set; }

		/// <summary>
		/// If CheckOut button was fired
		/// </summary>
		public bool CheckedOut { get; set; }

		/// <summary>
		/// The WorkerId for the person being checked in or out
		/// </summary>
		public string WorkerId { get; set; }
		#endregion
	}
}
