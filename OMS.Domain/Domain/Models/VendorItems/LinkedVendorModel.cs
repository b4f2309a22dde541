/*
 * A vendor id with an optional vendor item group id.
 */
namespace OMS.Domain.Models.VendorItems;

public class LinkedVendorModel
{
    public long VendorId { get; set; }

    public long? VendorItemGroupId { get; set; }
}
