/*
 * Vendor shipping address held in settings, as five settable strings with a VendorShippingAddress
 * prefix, the same shape as IShippingAddress.
 */
namespace OMS.Shared.Common.Models.Address;

public interface ISettingsVendorShippingAddress
{
    string VendorShippingAddress { get; set; }
    string VendorShippingAddressState { get; set; }
    string VendorShippingAddressCity { get; set; }
    string VendorShippingAddressZipCode { get; set; }
    string VendorShippingAddressCountry { get; set; }
}
