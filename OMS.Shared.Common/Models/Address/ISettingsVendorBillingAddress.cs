/*
 * Vendor billing address held in settings, as five settable strings with a VendorBillingAddress
 * prefix, the same shape as IBillingAddress.
 */
namespace OMS.Shared.Common.Models.Address;

public interface ISettingsVendorBillingAddress
{
    string VendorBillingAddress { get; set; }
    string VendorBillingAddressState { get; set; }
    string VendorBillingAddressCity { get; set; }
    string VendorBillingAddressZipCode { get; set; }
    string VendorBillingAddressCountry { get; set; }
}
