using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ChildCheckIn.Models;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
	/// <summary>
	/// Edits when the children of an age class move on to the next class. EditedClass is the copy the
	/// window edits and OriginalEditedClass the values it started with; HasChanges compares the two.
	/// </summary>
	public class AgeSettingsViewModel : BindableClassBase
	{
		#region Fields

		private List<string> _birthdayByDayList = new List<string>();
		private ClassModel _editedClass;
		private List<string> _specificDateDayList = new List<string>();

		#endregion


		#region Properties

		public List<string> BirthdayByDayList
		{
			get { return _birthdayByDayList; }
			set
			{
				_birthdayByDayList = value;
				OnPropertyChanged("BirthdayByDayList");
			}
		}

		public List<string> DayOfWeekList
		{
			get { return new List<string> { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" }; }
		}

		/// <summary>
		/// Setting the class also builds the day lists of its chosen months.
		/// </summary>
		public ClassModel EditedClass
		{
			get { return _editedClass; }
			set
			{
				_editedClass = value;
				OnPropertyChanged("EditedClass");
				RefreshBirthdayByDayList();
				RefreshSpecificDateDayList();
			}
		}

		/// <summary>
		/// True while any move-on or birthday field of EditedClass differs from OriginalEditedClass.
		/// </summary>
		public bool HasChanges
		{
			get
			{
				if (EditedClass == null || OriginalEditedClass == null)
				{
					return false;
				}

				return EditedClass.BirthdayByDay != OriginalEditedClass.BirthdayByDay
					|| EditedClass.BirthdayByMonth != OriginalEditedClass.BirthdayByMonth
					|| EditedClass.MoveOnDayOfWeekName != OriginalEditedClass.MoveOnDayOfWeekName
					|| EditedClass.MoveOnMonthName != OriginalEditedClass.MoveOnMonthName
					|| EditedClass.MoveOnSpecificDateDay != OriginalEditedClass.MoveOnSpecificDateDay
					|| EditedClass.MoveOnSpecificDateMonth != OriginalEditedClass.MoveOnSpecificDateMonth
					|| EditedClass.MoveOnWeekNumber != OriginalEditedClass.MoveOnWeekNumber
					|| EditedClass.MoveToClassType != OriginalEditedClass.MoveToClassType;
			}
		}

		/// <summary>
		/// The month names as HelperFunctions.ConvertToMonthNumber reads them.
		/// </summary>
		public List<string> MonthList
		{
			get { return CultureInfo.InvariantCulture.DateTimeFormat.MonthNames.Where(month => month != "").ToList(); }
		}

		public List<KeyValuePair<MoveToClassType, string>> MoveToClassTypeList
		{
			get
			{
				return new List<KeyValuePair<MoveToClassType, string>>
				{
					new KeyValuePair<MoveToClassType, string>(MoveToClassType.OnBirthday, "Move children on their birthday"),
					new KeyValuePair<MoveToClassType, string>(MoveToClassType.OnSpecificDate, "Move children on a specific date"),
					new KeyValuePair<MoveToClassType, string>(MoveToClassType.OnDay, "Move children on a specific day")
				};
			}
		}

		public ClassModel OriginalEditedClass { get; set; }

		public List<string> SpecificDateDayList
		{
			get { return _specificDateDayList; }
			set
			{
				_specificDateDayList = value;
				OnPropertyChanged("SpecificDateDayList");
			}
		}

		/// <summary>
		/// The week numbers HelperFunctions.GetSpecificDateFromGeneralData reads.
		/// </summary>
		public List<string> WeekNumberList
		{
			get { return new List<string> { "1st", "2nd", "3rd", "4th" }; }
		}

		#endregion


		#region Methods

		/// <summary>
		/// Checks the choices HelperFunctions.IsChildInClass reads for the chosen way of moving on, so
		/// that each makes a date of the current year.
		/// </summary>
		public bool AgeSettingsValidated()
		{
			if (EditedClass.MoveToClassType == MoveToClassType.OnBirthday)
			{
				return true;
			}

			if (EditedClass.MoveToClassType == MoveToClassType.OnSpecificDate)
			{
				if (!IsValidDate(EditedClass.MoveOnSpecificDateMonth, EditedClass.MoveOnSpecificDateDay))
				{
					IxvotraMessageBox.ShowDialog("Please select the month and day on which children move on.", "Missing Information", "", "", false, MessageType.Exclamation);
					return false;
				}
			}
			else if (!MonthList.Contains(EditedClass.MoveOnMonthName)
				|| !WeekNumberList.Contains(EditedClass.MoveOnWeekNumber)
				|| !DayOfWeekList.Contains(EditedClass.MoveOnDayOfWeekName))
			{
				IxvotraMessageBox.ShowDialog("Please select the week, day of the week and month on which children move on.", "Missing Information", "", "", false, MessageType.Exclamation);
				return false;
			}

			if (!IsValidDate(EditedClass.BirthdayByMonth, EditedClass.BirthdayByDay))
			{
				IxvotraMessageBox.ShowDialog("Please select the month and day by which the children's ages are counted.", "Missing Information", "", "", false, MessageType.Exclamation);
				return false;
			}

			return true;
		}

		public void RefreshBirthdayByDayList()
		{
			if (EditedClass == null)
			{
				return;
			}

			int days = DaysInMonth(EditedClass.BirthdayByMonth);
			EditedClass.BirthdayByDay = ClampDay(EditedClass.BirthdayByDay, days);
			BirthdayByDayList = Enumerable.Range(1, days).Select(day => day.ToString()).ToList();
		}

		public void RefreshSpecificDateDayList()
		{
			if (EditedClass == null)
			{
				return;
			}

			int days = DaysInMonth(EditedClass.MoveOnSpecificDateMonth);
			EditedClass.MoveOnSpecificDateDay = ClampDay(EditedClass.MoveOnSpecificDateDay, days);
			SpecificDateDayList = Enumerable.Range(1, days).Select(day => day.ToString()).ToList();
		}

		/// <summary>
		/// A day past the end of the month becomes the month's last day.
		/// </summary>
		private static string ClampDay(string day, int days)
		{
			int number;
			return int.TryParse(day, out number) && number > days ? days.ToString() : day;
		}

		/// <summary>
		/// February counts 28 days: the dates are made in the current year, which is mostly not a leap
		/// year.
		/// </summary>
		private static int DaysInMonth(string monthName)
		{
			return DateTime.DaysInMonth(2001, HelperFunctions.ConvertToMonthNumber(monthName));
		}

		private bool IsValidDate(string monthName, string day)
		{
			int number;
			return MonthList.Contains(monthName) && int.TryParse(day, out number) && number >= 1 && number <= DaysInMonth(monthName);
		}

		#endregion
	}
}
