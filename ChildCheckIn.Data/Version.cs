namespace ChildCheckIn.Data
{
using System;

/// <summary>
/// Holds one version string, mapped through IXVOTRAEntities.Versions.
/// </summary>
public class Version
{
    public string version1 { get; set; }
}
}
