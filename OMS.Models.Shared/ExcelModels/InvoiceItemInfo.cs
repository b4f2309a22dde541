
/*
 * Holds the name, description, barcode, channel SKU, tags and nullable quantity and rate of one
 * invoice item row, and implements IItemSearchInfo.
 */
namespace OMS.Models.Shared.ExcelModels;

public class InvoiceItemInfo : IItemSearchInfo
{
    public string ItemName { get; set; }
    public string Description { get; set; }
    public string Barcode { get; set; }
    public string ChannelSku { get; set; }
    public decimal? Qty { get; set; }
    public decimal? Rate { get; set; }
    public string Tags { get; set; }
}
