/*
 * Customer shipping address as five settable strings with a CustomerShippingAddress prefix, the
 * same shape as the customer billing address.
 */
namespace OMS.Shared.Common.Models.Address;

public interface ICustomerShippingAddress
{
    string CustomerShippingAddress { get; set; }
    string CustomerShippingAddressState { get; set; }
    string CustomerShippingAddressCity { get; set; }
    string CustomerShippingAddressZipCode { get; set; }
    string CustomerShippingAddressCountry { get; set; }
}
