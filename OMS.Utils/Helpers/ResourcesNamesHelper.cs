namespace OMS.Utils.Helpers;

/// <summary>
/// Keys of the application resources the views read.
/// </summary>
public static class ResourcesNamesHelper
{
    /// <summary>
    /// The side (a Dock value) the main menu stands on.
    /// </summary>
    public const string MenuPositionResourceName = "MenuPosition";
}
