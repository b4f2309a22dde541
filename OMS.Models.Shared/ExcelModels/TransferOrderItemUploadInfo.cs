
namespace OMS.Models.Shared.ExcelModels;

/// <summary>
/// Transfer row matched to an item through IItemSearchInfo; it carries Cost as well as Rate.
/// </summary>
public class TransferOrderItemUploadInfo : IItemSearchInfo
{
    public string ItemName { get; set; }
    public string Description { get; set; }
    public string Barcode { get; set; }
    public string ChannelSku { get; set; }
    public decimal? Qty { get; set; }
    public decimal? Rate { get; set; }
    public decimal? Cost { get; set; }

    // The columns of a transfer order sheet: the selling SKU, vendor and number of the row, the item
    // it names, its status and the quantity it had before.
    public string SellingSKU { get; set; }
    public string Vendor { get; set; }
    public string Number { get; set; }
    public long? ItemId { get; set; }
    public OMS.Shared.Common.Enums.TransferOrder.TransferOrderItemStatus? Status { get; set; }
    public decimal? OrigQty { get; set; }

    /// <summary>
    /// The columns that name the warehouses a row moves from and to.
    /// </summary>
    public const string MappingObjectFrom = "From Warehouse";
    public const string MappingObjectTo = "To Warehouse";
}
