namespace ChildCheckIn.Data
{
using System;

/// <summary>
/// One worker's check-in to a class and program on a date, linked to its Worker and Class.
/// </summary>
public class WorkerCheckIn
{
    public System.DateTime CheckInDate { get; set; }
    public int ClassNum { get; set; }
    public System.DateTime CheckInTime { get; set; }
    public bool CheckedOut { get; set; }
    /// <summary>
    /// Null until check-out, and kept alongside the separate CheckedOut flag.
    /// </summary>
    public Nullable<System.DateTime> CheckOutTime { get; set; }
    public int ProgramId { get; set; }
    public string WorkerNum { get; set; }

    public virtual Worker Worker { get; set; }
    public virtual Class Class { get; set; }
}
}
