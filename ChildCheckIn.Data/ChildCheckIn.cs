/*
 * Records one child's check-in to a class and program on a date, with times and check-out state.
 */
namespace ChildCheckIn.Data
{
using System;

public class ChildCheckIn
{
    public System.DateTime CheckInDate { get; set; }
    /// <summary>
    /// Named ChildsNum here but holds the Child's ChildNum value.
    /// </summary>
    public int ChildsNum { get; set; }
    public int ClassNum { get; set; }
    public string FamilyNum { get; set; }
    public string CheckedOutBy { get; set; }
    public System.DateTime CheckInTime { get; set; }
    /// <summary>
    /// Null while the child is still checked in. CheckedOut is a separate flag that the code must
    /// keep in step with it.
    /// </summary>
    public Nullable<System.DateTime> CheckOutTime { get; set; }
    public bool CheckedOut { get; set; }
    public int ProgramId { get; set; }


    public virtual Child Child { get; set; }
    public virtual Class Class { get; set; }
}
}
