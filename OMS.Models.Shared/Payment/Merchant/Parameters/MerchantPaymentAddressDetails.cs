/*
 * Billing address and contact details sent with a merchant payment: street, postal code, state,
 * city, country, company name, phone and email.
 */
namespace OMS.Models.Shared.Payment.Merchant.Parameters
{
    public class MerchantPaymentAddressDetails
    {
        public string Address { get; set; }
        public string PostalCode { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CompanyName { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
    }
}
