/*
 * Customer billing address as five settable strings with a CustomerBillingAddress prefix, the same
 * shape as IBillingAddress under other names.
 */
namespace OMS.Shared.Common.Models.Address;

public interface ICustomerBillingAddress
{
    string CustomerBillingAddress { get; set; }
    string CustomerBillingAddressState { get; set; }
    string CustomerBillingAddressCity { get; set; }
    string CustomerBillingAddressZipCode { get; set; }
    string CustomerBillingAddressCountry { get; set; }
}
