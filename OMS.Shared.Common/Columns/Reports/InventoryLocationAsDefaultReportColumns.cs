/*
 * Holds the column-name strings and key for a report of locations set as default.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryLocationAsDefaultReportColumns
{
    /// <summary>
    /// This is a literal rather than nameof, so renaming the class leaves the key
    /// "Locations_As_Default" unchanged.
    /// </summary>
    public const string TableKey = "Locations_As_Default";

    public const string LocationName = "Location Name";
    public const string LocationType = "Location Type for Store";
    public const string ItemName = "Item Name";
    public const string ItemDescription = "Item Description";
    public const string StoreName = "Store Name";
}
