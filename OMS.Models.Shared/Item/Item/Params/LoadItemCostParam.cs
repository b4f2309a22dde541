/*
 * Lists items with their units of measure for a cost lookup, optionally limited to one vendor.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class LoadItemCostParam
{
    public IList<ItemUomParamDto> IdModels { get; set; }
    public long? VendorId { get; set; }
}
