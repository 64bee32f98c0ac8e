namespace ChildCheckIn.Data
{

using System;
using System.Collections.Generic;

/// <summary>
/// Represents a family household: address, guardians' names, pictures, up to ten contact phones,
/// and inactive flags. It is the parent of its Children, FamilyCheckIns, Contributions and Pledges,
/// all joined on the string FamilyNum. The constructor creates each collection empty, so navigation
/// code can add to them on a new Family.
/// </summary>
public class Family
{
    /// <summary>
    /// Sets up all four collections as empty HashSets, so none of them is null before loading or
    /// saving.
    /// </summary>
    public Family()
    {
        this.Children = new HashSet<Child>();
        this.FamilyCheckIns = new HashSet<FamilyCheckIn>();
        this.Contributions = new HashSet<Contribution>();
        this.Pledges = new HashSet<Pledge>();
    }

    /// <summary>
    /// A string key, not a number. Child, FamilyCheckIn, Contribution and Pledge each hold a
    /// matching FamilyNum string.
    /// </summary>
    public string FamilyNum { get; set; }
    public string Address { get; set; }
    public string AuthorizedAdults { get; set; }
    public string City { get; set; }
    public string EmailAddress { get; set; }
    public string EmergencyPhone { get; set; }
    public string FamilyName { get; set; }
    /// <summary>
    /// Name1 and Name2 hold the two guardians' names. Guardian2LastName stores a separate surname
    /// for the second.
    /// </summary>
    public string Name1 { get; set; }
    public string HomePhone { get; set; }
    /// <summary>
    /// InactiveCCI is a plain bool, while InactiveBK is nullable. The two inactive states are
    /// stored separately and can differ.
    /// </summary>
    public bool InactiveCCI { get; set; }
    public string Name2 { get; set; }
    public string ParentsPicture { get; set; }
    public string State { get; set; }
    public bool ToBePrinted { get; set; }
    public string ZipCode { get; set; }
    public string BusinessName { get; set; }
    public string CellPhone { get; set; }
    public string ContributorNum { get; set; }
    public string WorkPhone { get; set; }
    /// <summary>
    /// Null when no setup date was recorded.
    /// </summary>
    public Nullable<System.DateTime> SetupDate { get; set; }
    public Nullable<bool> InactiveBK { get; set; }
    public string Guardian2LastName { get; set; }
    /// <summary>
    /// Phones 3 to 10 each have a number, name and relationship.
    /// </summary>
    public string Phone3Number { get; set; }
    public string Phone3Name { get; set; }
    public string Phone3Relationship { get; set; }
    public string Phone4Number { get; set; }
    public string Phone4Name { get; set; }
    public string Phone4Relationship { get; set; }
    public string Phone5Number { get; set; }
    public string Phone5Name { get; set; }
    public string Phone5Relationship { get; set; }
    public string Phone6Number { get; set; }
    public string Phone6Name { get; set; }
    public string Phone6Relationship { get; set; }
    public string Phone7Number { get; set; }
    public string Phone7Name { get; set; }
    public string Phone7Relationship { get; set; }
    public string Phone8Number { get; set; }
    public string Phone8Name { get; set; }
    public string Phone8Relationship { get; set; }
    public string Phone9Number { get; set; }
    public string Phone9Name { get; set; }
    public string Phone9Relationship { get; set; }
    public string Phone10Number { get; set; }
    public string Phone10Name { get; set; }
    public string Phone10Relationship { get; set; }
    /// <summary>
    /// One int type code for each of phones 1 to 10. Phone 1 has no name or relationship fields
    /// here, and phone 2's name and relationship appear below.
    /// </summary>
    public int Phone1Type { get; set; }
    public int Phone2Type { get; set; }
    public int Phone3Type { get; set; }
    public int Phone4Type { get; set; }
    public int Phone5Type { get; set; }
    public int Phone6Type { get; set; }
    public int Phone7Type { get; set; }
    public int Phone8Type { get; set; }
    public int Phone9Type { get; set; }
    public int Phone10Type { get; set; }
    public string Phone2Name { get; set; }
    public string Phone2Relationship { get; set; }

    /// <summary>
    /// Virtual, so Entity Framework can override these navigation collections on its proxies.
    /// </summary>
    public virtual ICollection<Child> Children { get; set; }
    public virtual ICollection<FamilyCheckIn> FamilyCheckIns { get; set; }
    public virtual ICollection<Contribution> Contributions { get; set; }
    public virtual ICollection<Pledge> Pledges { get; set; }
}
}
