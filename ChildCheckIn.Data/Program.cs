namespace ChildCheckIn.Data
{
using System.Collections.Generic;

/// <summary>
/// A program that groups classes, keyed by ProgramId. The Classes collection starts empty.
/// </summary>
public class Program
{
    public Program()
    {
        this.Classes = new HashSet<Class>();
    }

    public int ProgramId { get; set; }
    public string ProgramName { get; set; }

    public virtual ICollection<Class> Classes { get; set; }
}
}
