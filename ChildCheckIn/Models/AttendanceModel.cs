using System;
using System.Collections.Generic;

namespace ChildCheckIn.Models
{
    /// <summary>
    /// One month of a person's attendance for the main window's calendars: the month's first and
    /// last day and the dates checked in within it.
    /// </summary>
    public class AttendanceModel
    {
        public List<DateTime> AttendanceDates { get; set; }

        public DateTime MaxDate { get; set; }

        public DateTime MinDate { get; set; }
    }
}
