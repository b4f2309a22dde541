/*
 * Holds a company's name and logo, and its billing address split into street, state, city and zip
 * code, all as plain strings.
 */
namespace OMS.Models.Shared
{
    public class CompanyBillingInfoModel
    {
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }
        public string BillingAddress { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressZipCode { get; set; }
    }
}
