/*
 * One gift from a family, with amount, date, check number and the campaign, category and
 * memorial-fund ids it belongs to.
 */
namespace ChildCheckIn.Data
{
using System;

public class Contribution
{
    public int ContributionID { get; set; }
    public string FamilyNum { get; set; }
    /// <summary>
    /// Stored as double, so amounts are binary floating-point values, not exact decimals.
    /// </summary>
    public double AmountGiven { get; set; }
    public int CampaignID { get; set; }
    public int CategoryID { get; set; }
    public string CheckNumber { get; set; }
    public System.DateTime DateGiven { get; set; }
    public string Memo { get; set; }
    public int MemorialFundID { get; set; }
    public double TangibleBenefitAmount { get; set; }

    public virtual Family Family { get; set; }
}
}
