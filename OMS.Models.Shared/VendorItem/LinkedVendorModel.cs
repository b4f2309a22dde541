/*
 * Vendor id and name with an optional vendor item group id.
 */
namespace OMS.Models.Shared.VendorItem;

public class LinkedVendorModel : IVendorItemGroup
{
    public long VendorId { get; set; }

    public string VendorName { get; set; }

    public long? VendorItemGroupId { get; set; }
}
