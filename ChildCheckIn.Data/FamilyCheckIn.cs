/*
 * One family's check-in on a date for a program, with an id number and free-text notes, linked
 * back to its Family.
 */
namespace ChildCheckIn.Data
{
using System;

public class FamilyCheckIn
{
    public System.DateTime CheckInDate { get; set; }
    public string FamilyNum { get; set; }
    public string IdNum { get; set; }
    public string Notes { get; set; }
    public int ProgramId { get; set; }

    public virtual Family Family { get; set; }
}
}
