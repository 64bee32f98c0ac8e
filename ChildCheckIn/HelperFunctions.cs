using System;
using System.Linq;
using ChildCheckIn.Data;
using GarsaNor;

namespace ChildCheckIn
{
	/// <summary>
	/// Helper methods for age and class calculations
	/// </summary>
	public static class HelperFunctions
	{
		/// <summary>
		/// Calculates the Age In Years for a known date
		/// </summary>
		/// <param name="childsDateOfBirth"></param>
		/// <returns></returns>
		public static int ChildsAge(DateTime childsDateOfBirth)
		{
			// Save today's date.
			DateTime today = DateTime.Today;
			// Calculate the age.
			int age = today.Year - childsDateOfBirth.Year;
			// Go back a year if the birthday has not yet occurred this year
			if (childsDateOfBirth > today.AddYears(-age))
				age--;
			// Example: born 2010-06-15, today 2024-03-01 gives 14, and the birthday has not come
			// yet, so the age is 13.
			return age;
		}

		/// <summary>
		/// Returns the age in months for a child/member/worker
		/// </summary>
		/// <param name="childsDateOfBirth">The childs DOB</param>
		/// <returns>The age in months</returns>
		public static int ChildsAgeInMonths(DateTime childsDateOfBirth)
		{
			// Same rule as ChildsAgeInMonthsOnDate, measured today.
			return ChildsAgeInMonthsOnDate(DateTime.Today, childsDateOfBirth);
		}

		/// <summary>
		/// Turns a predefined date range into its first and last day as seen from today: weeks run
		/// Sunday to Saturday, quarters are calendar quarters.
		/// </summary>
		public static void GetDateRange(DateRangeChoice choice, DateTime today, out DateTime fromDate, out DateTime toDate)
		{
			DateTime week = today.Date.AddDays(-(int)today.DayOfWeek);
			DateTime month = new DateTime(today.Year, today.Month, 1);
			DateTime quarter = month.AddMonths(-((today.Month - 1) % 3));
			DateTime year = new DateTime(today.Year, 1, 1);
			switch (choice)
			{
				case DateRangeChoice.LastWeek: fromDate = week.AddDays(-7); toDate = week.AddDays(-1); break;
				case DateRangeChoice.ThisWeek: fromDate = week; toDate = week.AddDays(6); break;
				case DateRangeChoice.NextWeek: fromDate = week.AddDays(7); toDate = week.AddDays(13); break;
				case DateRangeChoice.LastMonth: fromDate = month.AddMonths(-1); toDate = month.AddDays(-1); break;
				case DateRangeChoice.ThisMonth: fromDate = month; toDate = month.AddMonths(1).AddDays(-1); break;
				case DateRangeChoice.NextMonth: fromDate = month.AddMonths(1); toDate = month.AddMonths(2).AddDays(-1); break;
				case DateRangeChoice.LastQuarter: fromDate = quarter.AddMonths(-3); toDate = quarter.AddDays(-1); break;
				case DateRangeChoice.ThisQuarter: fromDate = quarter; toDate = quarter.AddMonths(3).AddDays(-1); break;
				case DateRangeChoice.NextQuarter: fromDate = quarter.AddMonths(3); toDate = quarter.AddMonths(6).AddDays(-1); break;
				case DateRangeChoice.LastYear: fromDate = year.AddYears(-1); toDate = year.AddDays(-1); break;
				default: fromDate = year; toDate = year.AddYears(1).AddDays(-1); break;
			}
		}

		/// <summary>
		/// Calculates the Age In Years for a child/member/worker
		/// </summary>
		/// <param name="date">The due date</param>
		/// <param name="childsDateOfBirth">The childs DOB</param>
		/// <returns>The age in years</returns>
		public static int ChildsAgeOnDate(DateTime date, DateTime childsDateOfBirth)
		{
			// Calculate the age.
			int age = date.Year - childsDateOfBirth.Year;
			// Go back a year if the birthday has not yet occurred in that year
			if (childsDateOfBirth > date.AddYears(-age))
				age--;
			return age;
		}

		/// <summary>
		/// Returns the age in months for a child/member/worker
		/// </summary>
		/// <param name="date">The due date</param>
		/// <param name="childsDateOfBirth">The childs DOB</param>
		/// <returns>The age in months</returns>
		public static int ChildsAgeInMonthsOnDate(DateTime date, DateTime childsDateOfBirth)
		{
			// Whole months, going back one while the day of the month has not come yet. Example: born
			// 2020-05-10, on 2024-08-20 gives 51 and on 2024-08-05 gives 50. No date is built, so a
			// Feb 29 birth date works in any year.
			return (date.Year - childsDateOfBirth.Year) * 12 + date.Month - childsDateOfBirth.Month
				- (date.Day < childsDateOfBirth.Day ? 1 : 0);
		}

		/// <summary>
		/// Converts the English-named month to a month number
		/// </summary>
		/// <param name="monthName"></param>
		/// <returns></returns>
		public static int ConvertToMonthNumber(string monthName)
		{
			// Matching is exact and case-sensitive; any unknown, misspelled or null name returns
			// 12.
			switch (monthName)
			{
				case "January":
					return 1;
				case "February":
					return 2;
				case "March":
					return 3;
				case "April":
					return 4;
				case "May":
					return 5;
				case "June":
					return 6;
				case "July":
					return 7;
				case "August":
					return 8;
				case "September":
					return 9;
				case "October":
					return 10;
				case "November":
					return 11;
				default:
					return 12;
			}
		}

		/// <summary>
		/// Finds the first matching weekday in the named month of the current year, then moves
		/// forward by whole weeks. Example: with the first Sunday on the 3rd, "2nd" gives the 10th
		/// and "4th" gives the 24th. Any other week text gives the first occurrence.
		/// </summary>
		private static DateTime GetSpecificDateFromGeneralData(string moveOnWeekNumber, string moveOnDayOfWeekName,
			String moveOnMonthName)
		{
			var startDate = new DateTime(DateTime.Now.Year, ConvertToMonthNumber(moveOnMonthName), 1);
			while (startDate.DayOfWeek.ToString().ToUpperInvariant() != moveOnDayOfWeekName.ToUpperInvariant())
			{
				startDate = startDate.AddDays(1);
			}
			if (moveOnWeekNumber == "4th")
			{
				return startDate.AddDays(28 - 7);
			}
			if (moveOnWeekNumber == "3rd")
			{
				return startDate.AddDays(28 - 14);
			}
			if (moveOnWeekNumber == "2nd")
			{
				return startDate.AddDays(28 - 21);
			}
			return startDate;
		}

		/// <summary>
		/// Determines if a user is in a given class
		/// </summary>
		/// <returns></returns>
		public static bool IsChildInClass(DateTime currentDate, Class classOption, DateTime childsDateOfBirth, GenderType childsGender, GradeType childsGrade)
		{
			// Gender filter: type 0 turns away girls and type 1 turns away boys; other values
			// accept both.
			if (classOption == null)
				return false;
			if (classOption.GenderType == (short)ClassGenderType.Boy && childsGender == GenderType.Girl)
				return false;
			if (classOption.GenderType == (short)ClassGenderType.Girl && childsGender == GenderType.Boy)
				return false;

			if (classOption.RangeType == (short)ClassRangeType.Age)
					// age range type
			{
				// Which class would you like to move from?
				if (classOption.MoveToClassType == (int)MoveToClassType.OnBirthday) // this class
				{
					// How should ages be recorded
					if (classOption.AgeType == (int)ClassAgeType.Months) // 0 = in months
					{
						if (ChildsAgeInMonthsOnDate(currentDate, childsDateOfBirth) >= classOption.FromAge &&
								ChildsAgeInMonthsOnDate(currentDate, childsDateOfBirth) <= classOption.ToAge)
							return true;
					}
					else // 1 = in years
					{
						if (ChildsAgeOnDate(currentDate, childsDateOfBirth) >= classOption.FromAge &&
								ChildsAgeOnDate(currentDate, childsDateOfBirth) <= classOption.ToAge)
							return true;
					}
					return false;
				}

				// next class: this class type = 1
				var numericMonth = ConvertToMonthNumber(classOption.BirthdayByMonth);
				// BirthdayByMonth and BirthdayByDay give the cutoff birthday in the current year;
				// the age is measured on that date.
				var nextClassBirthday = new DateTime(DateTime.Now.Year, numericMonth, Convert.ToInt32(classOption.BirthdayByDay));

				int childsAge;
				int childsAgeNextClass;
				if (classOption.AgeType == (int)ClassAgeType.Months) // 0 = in months
				{
					childsAge = ChildsAgeInMonthsOnDate(nextClassBirthday, childsDateOfBirth);
					// Before the move-on date the child is judged at one year younger, which is 12
					// months or 1 year.
					childsAgeNextClass = childsAge - 12;
				}
				else // 1 = in years
				{
					childsAge = ChildsAgeOnDate(nextClassBirthday, childsDateOfBirth);
					childsAgeNextClass = childsAge - 1;
				}

				DateTime nextClassMoveOnDate;
				if (classOption.MoveToClassType == (int)MoveToClassType.OnSpecificDate) // Specific date
				{
					nextClassMoveOnDate = new DateTime(DateTime.Now.Year, ConvertToMonthNumber(classOption.MoveOnSpecificDateMonth),
									Convert.ToInt32(classOption.MoveOnSpecificDateDay));
				}
				else // General
				{
					nextClassMoveOnDate = GetSpecificDateFromGeneralData(classOption.MoveOnWeekNumber, classOption.MoveOnDayOfWeekName, classOption.MoveOnMonthName);
				}

				// Before this year's move-on date the younger age decides; from that date on the
				// full age is used.
				if (DateTime.Today < nextClassMoveOnDate)
				{
					if (childsAgeNextClass >= classOption.FromAge && childsAgeNextClass <= classOption.ToAge)
						return true;
				}
				else
				{
					if (childsAge >= classOption.FromAge && childsAge <= classOption.ToAge)
						return true;
				}
				return false;

			} // end age range type

			// grade level type
			if ((short)childsGrade >= classOption.FromAge && (short)childsGrade <= classOption.ToAge)
				return true;
			return false;
		}
	}
}
