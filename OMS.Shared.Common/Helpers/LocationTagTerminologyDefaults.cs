namespace OMS.Shared.Common.Helpers;

/// <summary>
/// Fallback strings for zone/box terminology.
/// </summary>
public static class LocationTagTerminologyDefaults
{
    /// <summary>
    /// The singular terms differ in case: "Zone" is capitalised and "box" is lower-case.
    /// </summary>
    public const string ZoneSingular = "Zone";
    public const string BoxSingular = "box";
    public const string AddNewZoneCaption = "Add New Zone";
    public const string TotalBoxesCaption = "Total Boxes";
}
