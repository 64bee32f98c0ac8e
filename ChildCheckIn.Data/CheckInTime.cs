/*
 * One stored check-in time, keyed by CheckInTimeID, mapped to IXVOTRAEntities.CheckInTimes.
 */
namespace ChildCheckIn.Data
{
using System;

public class CheckInTime
{
    public int CheckInTimeID { get; set; }
    public System.DateTime CheckInTime1 { get; set; }
}
}
