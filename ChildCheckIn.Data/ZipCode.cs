namespace ChildCheckIn.Data
{
/// <summary>
/// Looks up a postal code's city and state. The code itself is in ZipCode1 and is kept as a string.
/// </summary>
public class ZipCode
{
    public string ZipCode1 { get; set; }
    public string City { get; set; }
    public string State { get; set; }
}
}
