/*
 * Holds the column-name strings and TableKey for an inventory details report, including transfer
 * and channel columns.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class InventoryDetailsReportColumns
{
    public const string TableKey = nameof(InventoryDetailsReportColumns);

    public const string ItemName = "Item Name";
    public const string Qty = "Qty";
    public const string ListingQty = "Listing Qty";
    public const string Status = "Status";
    public const string Store = "Store";
    /// <summary>
    /// Store, OriginStore and DestinationStore are three distinct labels.
    /// </summary>
    public const string OriginStore = "Origin Store";
    public const string DestinationStore = "Destination Store";
    public const string TransferId = "Transfer Id";
    public const string TransferStatus = "Transfer Status";
    public const string Channel = "Channel";
}
