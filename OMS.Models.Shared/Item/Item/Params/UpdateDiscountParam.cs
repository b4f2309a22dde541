/*
 * Sets one discount on an item for the listed vendors.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class UpdateDiscountParam
{
    public long ItemId { get; set; }
    public decimal Discount { get; set; }
    public long[] VendorIds { get; set; }
}
