/*
 * Contract for models carrying an optional, settable vendor item group id.
 */
namespace OMS.Models.Shared.VendorItem;

public interface IVendorItemGroup
{
    public long? VendorItemGroupId { get; set; }
}
