/*
 * Vendor-specific item description with flags for showing it as default and for whether it has
 * been set.
 */
namespace OMS.Shared.Common.Objects.Item;

public interface IVendorItemDescriptionLink
{
    long? ItemId { get; set; }

    long? VendorId { get; set; }

    string Description { get; set; }

    bool ShowAsDefault { get; set; }

    bool IsVendorDescriptionSet { get; set; }
}
