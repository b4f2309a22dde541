/*
 * Exposes a read-only item name, barcode and channel SKU for item search.
 */
namespace OMS.Models.Shared.ExcelModels
{
    public interface IItemSearchInfo
    {
        string ItemName { get; }
        string Barcode { get; }
        string ChannelSku { get; }
    }
}
