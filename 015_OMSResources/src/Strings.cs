namespace OMS.Resources;

/// <summary>
/// Texts the report screens use to name their exported files.
/// </summary>
public static class Strings
{
    public const string Reports_InventoryDetailsReport__ = "Inventory Details Report";
}
