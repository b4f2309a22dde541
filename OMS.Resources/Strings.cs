namespace OMS.Resources;

/// <summary>
/// Texts the report screens use to name their exported files.
/// </summary>
public static class Strings
{
    public const string Reports_InventoryDetailsReport__ = "Inventory Details Report";

    /// <summary>
    /// Starts the warning a report shows when its export fails.
    /// </summary>
    public const string ExportEror = "Export error";
}
