/*
 * Represents one child, with date of birth, grade, gender, photo reference and a set of health and
 * special-need flags. It links to its Family and to the ChildCheckIn records that refer to it.
 * Entity Framework fills the virtual navigation properties.
 */
namespace ChildCheckIn.Data
{

using System;
using System.Collections.Generic;

public class Child
{
    /// <summary>
    /// Starts ChildCheckIns as an empty HashSet, so a new Child can have check-ins added before it
    /// is saved or loaded without a null check.
    /// </summary>
    public Child()
    {
        this.ChildCheckIns = new HashSet<ChildCheckIn>();
    }

    public int ChildNum { get; set; }
    /// <summary>
    /// A string, matching the string key Family.FamilyNum, which ties each child to its Family.
    /// </summary>
    public string FamilyNum { get; set; }
    /// <summary>
    /// Not nullable, so every child row carries a date of birth.
    /// </summary>
    public System.DateTime DOB { get; set; }
    public bool ToBePrinted { get; set; }
    /// <summary>
    /// Gender and Grade are short codes with no range checking here.
    /// </summary>
    public short Gender { get; set; }
    public short Grade { get; set; }
    public string OtherAllergy { get; set; }
    public bool HasAdhd { get; set; }
    public bool HasAllergy { get; set; }
    public bool HasAsthma { get; set; }
    public bool HasAutism { get; set; }
    public bool HasCornAllergy { get; set; }
    public bool HasDiabetes { get; set; }
    public bool HasEggAllergy { get; set; }
    public bool HasFishAllergy { get; set; }
    public bool HasFruitAllergy { get; set; }
    public bool HasGarlicAllergy { get; set; }
    public bool HasHearingLoss { get; set; }
    public bool HasLatexAllergy { get; set; }
    public bool HasMilkAllergy { get; set; }
    public bool HasOatAllergy { get; set; }
    /// <summary>
    /// HasOtherAllergy and HasOtherSpecialNeed pair with the free-text OtherAllergy and
    /// OtherSpecialNeed fields. The class does not require the text to be filled when the flag is
    /// set.
    /// </summary>
    public bool HasOtherAllergy { get; set; }
    public bool HasOtherSpecialNeed { get; set; }
    public bool HasPeanutAllergy { get; set; }
    public bool HasShellfishAllergy { get; set; }
    public bool HasSoyAllergy { get; set; }
    public bool HasSpeechImpairment { get; set; }
    public bool HasTreeNutAllergy { get; set; }
    public bool HasVisionImpairment { get; set; }
    public bool HasWheatAllergy { get; set; }
    public string OtherSpecialNeed { get; set; }
    public string Picture { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    /// <summary>
    /// Null until a birthday card has been printed for the child.
    /// </summary>
    public Nullable<System.DateTime> BirthdayCardPrintedDate { get; set; }


    /// <summary>
    /// Virtual, so Entity Framework can override these navigation properties on its proxies.
    /// </summary>
    public virtual Family Family { get; set; }
    public virtual ICollection<ChildCheckIn> ChildCheckIns { get; set; }
}
}
