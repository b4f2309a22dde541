/*
 * Vendor shipping address with three street lines, zip and a note. It mirrors
 * IVendorBillingAddress with a ShippingAddress prefix, and its names differ from IShippingAddress.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IVendorShippingAddress
{
    string ShippingAddressCountry { get; set; }
    string ShippingAddressState { get; set; }
    string ShippingAddressCity { get; set; }
    string ShippingAddressStreet { get; set; }
    string ShippingAddressStreet2 { get; set; }
    string ShippingAddressStreet3 { get; set; }
    string ShippingAddressZip { get; set; }
    string ShippingAddressNote { get; set; }
}
