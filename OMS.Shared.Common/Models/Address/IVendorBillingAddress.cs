/*
 * Vendor billing address with three street lines, zip and a note. Its names differ from
 * IBillingAddress, for example BillingAddressStreet and BillingAddressZip, so the two can't share
 * members.
 */
namespace OMS.Shared.Common.Models.Address;

public interface IVendorBillingAddress
{
    string BillingAddressCountry { get; set; }
    string BillingAddressState { get; set; }
    string BillingAddressCity { get; set; }
    string BillingAddressStreet { get; set; }
    string BillingAddressStreet2 { get; set; }
    string BillingAddressStreet3 { get; set; }
    string BillingAddressZip { get; set; }
    string BillingAddressNote { get; set; }
}
