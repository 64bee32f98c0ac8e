using System;
using ChildCheckIn.Helpers;
using Xunit;

namespace ChildCheckIn.Tests
{
    /// <summary>
    /// Checks the cut-off date the maintenance runs compute from a number of weeks.
    /// </summary>
    public class MaintenanceHelperTests
    {
        #region Tests

        [Fact]
        public void CalculateDate_GoesBackWholeWeeksFromToday()
        {
            Assert.Equal(DateTime.Today.AddDays(-28), MaintenanceHelper.CalculateDate(4));
        }

        [Fact]
        public void CalculateDate_RejectsTheInt32Limit()
        {
            Assert.Throws<OverflowException>(() => MaintenanceHelper.CalculateDate(int.MaxValue));
        }

        #endregion
    }
}
