using ChildCheckIn.Data;
using ChildCheckIn.Views;
using GarsaNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// Holds the editable check-in time list for the set-up window. Changes stay in memory until
	/// CheckInTimesSaved writes them all at once.
	/// </summary>
	public class SetUpCheckInTimesViewModel : BindableClassBase
	{
		public string Instructions
		{
			get
			{
				return _instructions;
			}
			set
			{
				_instructions = value;
				OnPropertyChanged("Instructions");
			}
		}
		private string _instructions = "Press the 'Add' or 'Modify' button to enable this area.";

		public List<CheckInTime> CheckInTimesList
		{
			get
			{
				return _checkInTimesList;
			}
			set
			{
				_checkInTimesList = value;
				OnPropertyChanged("CheckInTimesList");
			}
		}
		private List<CheckInTime> _checkInTimesList = new List<CheckInTime>();

		public string Heading
		{
			get
			{
				return _heading;
			}
			set
			{
				_heading = value;
				OnPropertyChanged("Heading");
			}
		}
		private string _heading;

		public bool HasChanges { get; set; }

		public CheckInTime EditedCheckInTime
		{
			get
			{
				return _editedCheckInTime;
			}
			set
			{
				_editedCheckInTime = value;
				OnPropertyChanged("EditedCheckInTime");
			}
		}
		private CheckInTime _editedCheckInTime;

		public CheckInTime SelectedCheckInTime
		{
			get
			{
				return _selectedCheckInTime;
			}
			set
			{
				_selectedCheckInTime = value;
				OnPropertyChanged("SelectedCheckInTime");

				if(_selectedCheckInTime != null)
				{
					// EditedCheckInTime is a copy, so typing in the edit area does not change the
					// list item until ApplyEdit runs.
					EditedCheckInTime = new CheckInTime { CheckInTime1 = _selectedCheckInTime.CheckInTime1 };
				}
			}
		}
		private CheckInTime _selectedCheckInTime;

		public bool IsEditing
		{
			get
			{
				return _isEditing;
			}
			set
			{
				_isEditing = value;
				OnPropertyChanged("IsEditing");
			}
		}
		private bool _isEditing;
		public SetUpCheckInTimesWindow View { get; set; }
		private bool _isAddingCheckInTime;

		public SetUpCheckInTimesViewModel()
		{ }

		public void AddCheckInTime()
		{
			Heading = "Adding...";
			Instructions = "";
			IsEditing = true;
			_isAddingCheckInTime = true;
			EditedCheckInTime = new CheckInTime { CheckInTime1 = DateTime.Today };
		}

		public void ApplyEdit()
		{
			if(Validated() == false)
			{
				return;
			}

			if(_isAddingCheckInTime == true)
			{
				var checkInTimes = CheckInTimesList.ToList();
				checkInTimes.Add(new CheckInTime { CheckInTime1 = EditedCheckInTime.CheckInTime1 });
				checkInTimes.Sort(delegate(CheckInTime a, CheckInTime b)
				{
					return a.CheckInTime1.TimeOfDay.CompareTo(b.CheckInTime1.TimeOfDay);
				});
				CheckInTimesList = checkInTimes;
			}
			else
			{
				// Changing the existing object in place keeps its CheckInTimeID, so saving updates
				// the same row instead of inserting a new one.
				SelectedCheckInTime.CheckInTime1 = EditedCheckInTime.CheckInTime1;

				// A new list is assigned so that CheckInTimesList raises a change notification and
				// the bound view re-reads the sorted order.
				var checkInTimes = CheckInTimesList.ToList();
				checkInTimes.Sort(delegate(CheckInTime a, CheckInTime b)
				{
					return a.CheckInTime1.TimeOfDay.CompareTo(b.CheckInTime1.TimeOfDay);
				});
				CheckInTimesList = checkInTimes;
			}

			HasChanges = true;
			Heading = "";
			Instructions = "Press the 'Add' or 'Modify' button to enable this area.";
			IsEditing = false;
			// Times are unique, so this finds the item just added or changed. Assigning it also
			// refreshes EditedCheckInTime from it.
			SelectedCheckInTime = CheckInTimesList.Where(checkInTime => checkInTime.CheckInTime1.TimeOfDay == EditedCheckInTime.CheckInTime1.TimeOfDay).FirstOrDefault();
			View.ScrollSelectedItemIntoView();
		}

		public void CancelEdit()
		{
			Heading = "";
			Instructions = "Press the 'Add' or 'Modify' button to enable this area.";
			IsEditing = false;
			if(CheckInTimesList.Count > 0)
			{
				SelectedCheckInTime = CheckInTimesList[0];
			}
		}

		public void Initialize()
		{
			LoadCheckInTimesList();
		}

		public void ModifyCheckInTime()
		{ //Note: This method is only called if a check-in time was selected.
			if (SelectedCheckInTime == null)
			{
				//should never happen.
				return;
			}

			Heading = String.Format("Modifying '{0:t}'...", SelectedCheckInTime.CheckInTime1);
			Instructions = "";
			IsEditing = true;
			EditedCheckInTime = new CheckInTime { CheckInTime1 = SelectedCheckInTime.CheckInTime1 };
			_isAddingCheckInTime = false;
		}

		public bool CheckInTimesSaved()
		{
			using(var dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				foreach(var checkInTime in CheckInTimesList)
				{
					// A time with no matching row was added in this window and is inserted as a
					// new row; the rest are updated by id.
					var entityCheckInTime = dc.CheckInTimes.Where(myCheckInTime => myCheckInTime.CheckInTimeID == checkInTime.CheckInTimeID).FirstOrDefault();
					if(entityCheckInTime == null)
					{
						dc.CheckInTimes.Add(new CheckInTime { CheckInTime1 = checkInTime.CheckInTime1 });
						continue;
					}
					entityCheckInTime.CheckInTime1 = checkInTime.CheckInTime1;
				}

				// Any stored row whose id is no longer in the list was removed by the user and
				// gets deleted.
				var checkInTimeIdList = CheckInTimesList.Select(myCheckInTime => myCheckInTime.CheckInTimeID).ToList();
				var checkInTimesToDelete = dc.CheckInTimes.Where(myCheckInTime => checkInTimeIdList.Contains(myCheckInTime.CheckInTimeID) == false).ToList();
				foreach(var checkInTime in checkInTimesToDelete)
				{
					dc.CheckInTimes.Remove(checkInTime);
				}

				// All inserts, updates and deletes are committed in one call.
				dc.SaveChanges();

				HasChanges = false;
			}
			return true;
		}

		public void RemoveCheckInTime()
		{ //Note: This method is only called if a check-in time was selected.
			if (SelectedCheckInTime == null)
			{
				//should never happen.
				return;
			}

			var message = string.Format("Delete the '{0:t}' check-in time?", SelectedCheckInTime.CheckInTime1);
			var result = IxvotraMessageBox.ShowDialog(message, "Confirm", "Delete", "Don't Delete", false, MessageType.Question,
				Brushes.White, Brushes.Black, null, null);

			// A null result, when the dialog closes without a choice, is treated the same as
			// "Don't Delete".
			if(result == null || result == false)
			{
				return;
			}

			var checkInTimesList = CheckInTimesList.ToList();
			checkInTimesList.Remove(SelectedCheckInTime);
			CheckInTimesList = checkInTimesList;

			// The selection falls back to the first item, or to none when the list is now empty.
			SelectedCheckInTime = CheckInTimesList.Count > 0 ? CheckInTimesList[0] : null;
			HasChanges = true;
		}

		private bool CheckInTimeAlreadyExists()
		{
			var timeOfDay = EditedCheckInTime.CheckInTime1.TimeOfDay;
			var matchingCheckInTimes = CheckInTimesList.Where(checkInTime => checkInTime.CheckInTime1.TimeOfDay == timeOfDay);
			if(matchingCheckInTimes.Count() > 0)
			{
				// When adding, any match is a duplicate. When modifying, a single match is allowed
				// only if it is the selected time itself.
				if(_isAddingCheckInTime == true
					|| (_isAddingCheckInTime == false && matchingCheckInTimes.Count() > 1)
					|| (_isAddingCheckInTime == false && matchingCheckInTimes.First() != SelectedCheckInTime))
				{
					IxvotraMessageBox.ShowDialog(string.Format("The check-in time '{0:t}' is already set up.\r\nPlease enter a unique check-in time.", EditedCheckInTime.CheckInTime1),
						"Duplicate Check-In Time", "", "", false, MessageType.Error, Brushes.White, Brushes.Black, null, null);
					return true;
				}
			}
			return false;
		}

		private void LoadCheckInTimesList()
		{
			using(IXVOTRAEntities dc = new IXVOTRAEntities(GlobalVariables.ConnectionString))
			{
				var checkInTimesList = dc.CheckInTimes.ToList();
				checkInTimesList.Sort(delegate(CheckInTime x, CheckInTime y)
				{
					return x.CheckInTime1.TimeOfDay.CompareTo(y.CheckInTime1.TimeOfDay);
				});
				CheckInTimesList = checkInTimesList;

				if(CheckInTimesList.Count > 0)
				{
					SelectedCheckInTime = CheckInTimesList[0];
				}
			}
		}

		private bool Validated()
		{
			if (EditedCheckInTime == null)
			{
				IxvotraMessageBox.ShowDialog("Please enter a check-in time.", "Missing Check-In Time",
					"", "", false, MessageType.Error, Brushes.White, Brushes.Black, null, null);
				return false;
			}

			if(CheckInTimeAlreadyExists() == true)
			{
				return false;
			}

			return true;
		}
	}
}
