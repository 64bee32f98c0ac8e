/*
 * Drives HelperFunctions with fixed dates and with dates built from today. Ages are checked in
 * whole years and months. IsChildInClass gets hand-built Class records to show how gender, grade
 * range, age and the move-on date decide whether a child is admitted.
 */
using System;
using System.Globalization;
using ChildCheckIn.Data;
using Xunit;

namespace ChildCheckIn.Tests
{
    /// <summary>
    /// Checks the age rules of HelperFunctions and the class choice that check-in makes with them.
    /// </summary>
    public class HelperFunctionsTests
    {
        #region Tests

        [Theory]
        [InlineData("2020-02-29", "2023-02-28", 2, 35)]
        [InlineData("2020-02-29", "2023-03-01", 3, 36)]
        [InlineData("2020-05-10", "2024-08-05", 4, 50)]
        public void AgesOnDate_CountOnlyWholeYearsAndMonths(string birth, string date, int years, int months)
        {
            var dateOfBirth = DateTime.Parse(birth, CultureInfo.InvariantCulture);
            var onDate = DateTime.Parse(date, CultureInfo.InvariantCulture);

            // A 29 February birthday counts as reached on 1 March in a non-leap year. From
            // 2020-05-10 to 2024-08-05 is 48 months plus two, because 10 August has not yet come.
            Assert.Equal(years, HelperFunctions.ChildsAgeOnDate(onDate, dateOfBirth));
            Assert.Equal(months, HelperFunctions.ChildsAgeInMonthsOnDate(onDate, dateOfBirth));
        }

        [Fact]
        public void AgesToday_CountOnlyWholeYearsAndMonths()
        {
            // The third birthday is tomorrow, so the child is 2, or 35 months; the leap-day ages
            // must agree whatever today is.
            var dayShortOfThree = DateTime.Today.AddYears(-3).AddDays(1);
            var leapDay = new DateTime(2020, 2, 29);

            Assert.Equal(2, HelperFunctions.ChildsAge(dayShortOfThree));
            Assert.Equal(35, HelperFunctions.ChildsAgeInMonths(dayShortOfThree));
            Assert.Equal(HelperFunctions.ChildsAge(leapDay), HelperFunctions.ChildsAgeInMonths(leapDay) / 12);
        }

        [Theory]
        [InlineData("March", 3)]
        [InlineData("march", 12)]
        [InlineData(null, 12)]
        public void ConvertToMonthNumber_FallsBackToDecember(string monthName, int expected)
        {
            // Month names are matched case-sensitively, and both lower case and null fall back to
            // 12.
            Assert.Equal(expected, HelperFunctions.ConvertToMonthNumber(monthName));
        }

        [Theory]
        [InlineData(0, GenderType.Boy, true)]
        [InlineData(0, GenderType.Girl, false)]
        [InlineData(1, GenderType.Boy, false)]
        [InlineData(1, GenderType.Girl, true)]
        [InlineData(2, GenderType.Girl, true)]
        public void IsChildInClass_FiltersByGender(short genderType, GenderType gender, bool expected)
        {
            // GenderType 0 admits only boys, 1 only girls and 2 both; the grade range admits
            // First, so only gender decides.
            var grades = new Class { GenderType = genderType, RangeType = 1, FromAge = 0, ToAge = 13 };

            Assert.Equal(expected, HelperFunctions.IsChildInClass(DateTime.Today, grades, DateTime.Today, gender, GradeType.First));
        }

        [Theory]
        [InlineData(GradeType.Kindergarten, false)]
        [InlineData(GradeType.First, true)]
        [InlineData(GradeType.Third, true)]
        [InlineData(GradeType.Fourth, false)]
        public void IsChildInClass_TakesTheGradeRange(GradeType grade, bool expected)
        {
            // FromAge and ToAge bound grades inclusively here: 1 to 3 admits First and Third, but
            // not Kindergarten or Fourth.
            var grades = new Class { GenderType = 2, RangeType = 1, FromAge = 1, ToAge = 3 };

            Assert.Equal(expected, HelperFunctions.IsChildInClass(DateTime.Today, grades, DateTime.Today, GenderType.Boy, grade));
        }

        /// <summary>
        /// A class of this class type moves a child on at the child's own birthday, or in months at
        /// the day of the month.
        /// </summary>
        [Theory]
        [InlineData(0, 24, 35, "2022-05-09", false)]
        [InlineData(0, 24, 35, "2022-05-10", true)]
        [InlineData(0, 24, 35, "2023-05-09", true)]
        [InlineData(1, 2, 3, "2022-05-09", false)]
        [InlineData(1, 2, 3, "2022-05-10", true)]
        [InlineData(1, 2, 3, "2024-05-09", true)]
        [InlineData(1, 2, 3, "2024-05-10", false)]
        public void IsChildInClass_MovesOnAtTheBirthday(int ageType, short fromAge, short toAge, string date, bool expected)
        {
            // The child is born 2020-05-10. With AgeType 0 the bounds are months, so 2022-05-09
            // (23 months) is out. With AgeType 1 they are years, so 2024-05-09 (still 3) is in and
            // the fourth birthday puts the child out.
            var ages = new Class { GenderType = 2, AgeType = ageType, FromAge = fromAge, ToAge = toAge };

            Assert.Equal(expected, HelperFunctions.IsChildInClass(DateTime.Parse(date, CultureInfo.InvariantCulture), ages,
                new DateTime(2020, 5, 10), GenderType.Girl, GradeType.None));
        }

        /// <summary>
        /// A next-class class measures the age at January 1st; before this year's move-on date
        /// (a specific date, 1, or the nth weekday of a month, 2) the child counts as a year younger.
        /// The move-on date is today when not before, otherwise the next possible one; when none is
        /// left this year, the case left, a move-on date reached, is asserted instead.
        /// </summary>
        [Theory]
        [InlineData(1, 1, false)]
        [InlineData(1, 1, true)]
        [InlineData(2, 0, false)]
        [InlineData(2, 0, true)]
        public void IsChildInClass_MovesOnAtTheMoveOnDate(int moveToClassType, int ageType, bool before)
        {
            var today = DateTime.Today;
            DateTime MoveOnDate(bool isBefore)
            {
                var date = today.AddDays(isBefore ? 1 : 0);
                if (moveToClassType == 2)
                {
                    date = today.AddDays(isBefore ? 7 : 0);
                    // MoveOnWeekNumber goes only up to 4th, so the day must be 28 or less. Steps
                    // of 7 keep the weekday: a reached date on the 30th moves back to the 23rd,
                    // and a later date moves ahead into next month.
                    while (date.Day > 28)
                    {
                        date = date.AddDays(isBefore ? 7 : -7);
                    }
                }

                return date;
            }

            var moveOn = MoveOnDate(before);
            // Late in December the later date falls in next year (1 January for a specific date),
            // so the reached case is tested instead.
            if (moveOn.Year != today.Year)
            {
                before = false;
                moveOn = MoveOnDate(false);
            }

            var monthName = CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(moveOn.Month);
            // 60 months or 5 years, with FromAge equal to ToAge, admits only a five-year-old.
            var age = (short)(ageType == 0 ? 60 : 5);
            var nextClass = new Class
            {
                GenderType = 2, AgeType = ageType, FromAge = age, ToAge = age, MoveToClassType = moveToClassType,
                BirthdayByMonth = "January", BirthdayByDay = "1",
                MoveOnSpecificDateMonth = monthName, MoveOnSpecificDateDay = moveOn.Day.ToString(),
                MoveOnWeekNumber = new[] { "1st", "2nd", "3rd", "4th" }[(moveOn.Day - 1) / 7],
                MoveOnDayOfWeekName = moveOn.DayOfWeek.ToString(), MoveOnMonthName = monthName,
            };

            // Born 1 January five years ago, the child is 5 at January 1 and is in the class once
            // the move-on date is reached, but counts as 4 before it; the child born six years ago
            // gives the opposite result.
            Assert.Equal(!before, HelperFunctions.IsChildInClass(today, nextClass,
                new DateTime(DateTime.Now.Year - 5, 1, 1), GenderType.Boy, GradeType.None));
            Assert.Equal(before, HelperFunctions.IsChildInClass(today, nextClass,
                new DateTime(DateTime.Now.Year - 6, 1, 1), GenderType.Boy, GradeType.None));
        }

        #endregion
    }
}
