/*
 * Billing address fields as five settable strings whose names carry a BillingAddress prefix.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IBillingAddress
{
    string BillingAddress { get; set; }
    string BillingAddressState { get; set; }
    string BillingAddressCity { get; set; }
    string BillingAddressZipCode { get; set; }
    string BillingAddressCountry { get; set; }
}
