/*
 * Holds the column-name strings for an expiration date report, plus a TableKey. Besides item and
 * stock quantities, it has lot, location, store and status columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class ExpirationDateReportColumns
{
    /// <summary>
    /// nameof yields the plain class name "ExpirationDateReportColumns", so renaming the class
    /// changes this key.
    /// </summary>
    public const string TableKey = nameof(ExpirationDateReportColumns);

    public const string ItemName = "Item Name";
    public const string Sku = "SKU";
    /// <summary>
    /// The text is "Description" here, not the "Item Description" used in several inventory report
    /// classes.
    /// </summary>
    public const string ItemDescription = "Description";
    public const string Qty = "Qty";
    public const string AllocatedQty = "Allocated Qty";
    public const string AvailableQty = "Available Qty";
    public const string SourceNumbers = "Source #";
    public const string ExpirationDate = "Expiration Date";
    public const string DaysToExpire = "Days To Expire";
    public const string Store = "Store";
    public const string InventoryLocation = "Location";
    public const string LotNumbers = "Lot #";
    public const string Status = "Status";
}
