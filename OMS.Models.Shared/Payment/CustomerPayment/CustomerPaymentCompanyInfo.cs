/*
 * Company details shown with a customer payment: name, logo id, phone, website, email, and a
 * billing address split into street, state, city, zip code and country.
 */
namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentCompanyInfo
{
    public string Name { get; set; }
    public long? LogoId { get; set; }
    public string Phone { get; set; }
    public string WebSite { get; set; }
    public string Email { get; set; }
    public string BillingAddress { get; set; }
    public string BillingAddressState { get; set; }
    public string BillingAddressCity { get; set; }
    public string BillingAddressZipCode { get; set; }
    public string BillingAddressCountry { get; set; }
}
