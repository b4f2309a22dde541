/*
 * Filter of vendor ids and item ids for loading vendor-item links.
 */
namespace OMS.Models.Shared.VendorItem;

public class GetLinkedVendorItemsModel
{
    public long[] VendorIds { get; set; }
    public long[] ItemIds { get; set; }
}
