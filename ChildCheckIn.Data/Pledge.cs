namespace ChildCheckIn.Data
{
/// <summary>
/// One family's pledge to a campaign, with frequency type, installment and total amounts stored as
/// doubles.
/// </summary>
public class Pledge
{
    public string FamilyNum { get; set; }
    public int CampaignID { get; set; }
    public short FrequencyType { get; set; }
    public double InstallmentAmount { get; set; }
    public double TotalPledge { get; set; }

    public virtual Family Family { get; set; }
}
}
