namespace ChildCheckIn.Data
{
using System.Collections.Generic;

/// <summary>
/// A volunteer or staff worker, with contact details, a picture reference, inactive and print
/// flags, and the WorkerCheckIn records that refer to it.
/// </summary>
public class Worker
{
    /// <summary>
    /// Starts WorkerCheckIns empty, so new workers can take check-ins without a null check.
    /// </summary>
    public Worker()
    {
        this.WorkerCheckIns = new HashSet<WorkerCheckIn>();
    }

    /// <summary>
    /// Holds a class number, while WorkerNum, a string, is the value that WorkerCheckIn.WorkerNum
    /// refers to.
    /// </summary>
    public int ClassNum { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string EmailAddress { get; set; }
    public string FirstName { get; set; }
    public bool Inactive { get; set; }
    public string LastName { get; set; }
    public string Phone { get; set; }
    public string SecondaryPhone { get; set; }
    public string State { get; set; }
    public bool ToBePrinted { get; set; }
    public string WorkersPicture { get; set; }
    public string ZipCode { get; set; }
    public string WorkerNum { get; set; }

    public virtual ICollection<WorkerCheckIn> WorkerCheckIns { get; set; }
}
}
