/*
 * Describes a class, with its age range, gender type, the weekdays it meets, its rules for moving
 * children on, and its inactive state. It belongs to one Program and collects the child and worker
 * check-ins made to it.
 */
namespace ChildCheckIn.Data
{

using System;
using System.Collections.Generic;

public class Class
{
    /// <summary>
    /// Creates both check-in collections empty, so they are never null on a new Class.
    /// </summary>
    public Class()
    {
        this.ChildCheckIns = new HashSet<ChildCheckIn>();
        this.WorkerCheckIns = new HashSet<WorkerCheckIn>();
    }

    public int ClassNum { get; set; }
    public string ClassName { get; set; }
    /// <summary>
    /// FromAge and ToAge bound the class ages as shorts. AgeType and RangeType are int and short
    /// codes read elsewhere.
    /// </summary>
    public short FromAge { get; set; }
    public short ToAge { get; set; }
    public short GenderType { get; set; }
    public bool Sunday { get; set; }
    public bool Monday { get; set; }
    public bool Tuesday { get; set; }
    public bool Wednesday { get; set; }
    public bool Thursday { get; set; }
    public bool Friday { get; set; }
    public bool Saturday { get; set; }
    public short RangeType { get; set; }
    public int MoveToClassType { get; set; }
    /// <summary>
    /// The move-on month, day, week number, weekday and month name are kept as strings, not dates
    /// or numbers.
    /// </summary>
    public string MoveOnSpecificDateMonth { get; set; }
    public string MoveOnSpecificDateDay { get; set; }
    public string MoveOnWeekNumber { get; set; }
    public string MoveOnDayOfWeekName { get; set; }
    public string MoveOnMonthName { get; set; }
    public string BirthdayByMonth { get; set; }
    public string BirthdayByDay { get; set; }
    public int ProgramId { get; set; }
    public int AgeType { get; set; }
    public bool IsInactive { get; set; }
    /// <summary>
    /// Not nullable, so a class that is still active still carries some InactiveDate value.
    /// IsInactive is the flag to test.
    /// </summary>
    public System.DateTime InactiveDate { get; set; }

    public virtual ICollection<ChildCheckIn> ChildCheckIns { get; set; }
    public virtual Program Program { get; set; }
    public virtual ICollection<WorkerCheckIn> WorkerCheckIns { get; set; }
    
}
}
