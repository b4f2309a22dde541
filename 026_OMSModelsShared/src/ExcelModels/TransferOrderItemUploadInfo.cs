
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
}
