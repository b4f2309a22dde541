/*
 * Holds the company settings: name, image id, slogan, phone, fax, email, website, billing and
 * shipping addresses, and terms and conditions. It also holds boolean flags named after the PDFs
 * they concern. The default shipping method is held twice: as a raw id excluded from JSON and as a
 * NameDto that is serialized.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared
{
    public class CompanyInfoSettingDto : NameDto
    {
        public string CompanyName { get; set; }
        public long? ImageId { get; set; }
        public string Slogan { get; set; }
        
        /// <summary>
        /// Json.NET skips this id, so clients see and send only DefaultShippingMethod; after
        /// deserialization the id stays null unless code sets it.
        /// </summary>
        [JsonIgnore]
        public long? DefaultShippingMethodId { get; set; }
        public NameDto DefaultShippingMethod { get; set; }

        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Website { get; set; }

        public string BillingAddress { get; set; }
        public string BillingAddressState { get; set; }
        public string BillingAddressCity { get; set; }
        public string BillingAddressZipCode { get; set; }
        public string BillingAddressCountry { get; set; }

        public string ShippingAddressName { get; set; }
        public string ShippingAddress { get; set; }
        public string ShippingAddressState { get; set; }
        public string ShippingAddressCity { get; set; }
        public string ShippingAddressZipCode { get; set; }
        public string ShippingAddressCountry { get; set; }
        public bool UseShippingAddressInPdf { get; set; }

        public string TermsAndConditions { get; set; }
        public bool UseInPackingSlipPdf { get; set; }
        public bool UseInInvoicePdf { get; set; }
        public bool UseInCustomerCreditPdf { get; set; }
    }
}
