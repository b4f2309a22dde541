/*
 * Shipping address fields as five settable strings whose names carry a ShippingAddress prefix.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IShippingAddress
{
    string ShippingAddress { get; set; }
    string ShippingAddressState { get; set; }
    string ShippingAddressCity { get; set; }
    string ShippingAddressZipCode { get; set; }
    string ShippingAddressCountry { get; set; }
}
