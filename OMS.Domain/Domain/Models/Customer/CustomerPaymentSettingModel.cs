/*
 * Holds a customer's payment and credit settings: account number, payment terms, credit limit,
 * grace period, discount, tax id, carrier payment accounts, and deposit and shipping-charge flags.
 * Payment term, credit limit and grace period each have a separate Root-prefixed twin property.
 * The model holds values only and has no logic.
 */
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Domain.Models.Customer
{
    public class CustomerPaymentSettingModel : IdModel
    {
        public string AccountNo { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
        public PaymentTermDto RootPaymentTerm { get; set; }
        public NameModel PreferredDeliveryMethod { get; set; }
        public NameModel PreferredPaymentMethod { get; set; }
        /// <summary>
        /// Nullable, unlike CompanyCreditLimit, so a missing limit differs from a limit of zero.
        /// </summary>
        public decimal? CreditLimit { get; set; }
        public decimal? RootCreditLimit { get; set; }
        public AcknowledgementType AcknowledgementType { get; set; }
        public NameModel PriceLevel { get; set; }

        public bool Consignment { get; set; }

        public decimal CompanyCreditLimit { get; set; }

        public int? GracePeriodInDays { get; set; }
        public int? RootGracePeriodInDays { get; set; }

        /// <summary>
        /// Read together with DiscountPriceType, which is stored separately and defaults to the
        /// enum's zero member.
        /// </summary>
        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public string TaxId { get; set; }

        public UpdateCustomerPriceType UpdateCustomerPriceType { get; set; }

        public bool ChargeCC { get; set; }

        public string UPSPaymentAccount { get; set; }
        public string FedexPaymentAccount { get; set; }

        /// <summary>
        /// The zip and country code for the UPS third-party account are plain strings, with no
        /// format check in this model.
        /// </summary>
        public string UPSThirdPartyAccountZipCode { get; set; }

        public string UPSThirdPartyAccountCountryCode { get; set; }

        public DynamicDictionaryItemDto LtlPaymentTerm { get; set; }

        public string COName { get; set; }

        public bool DoNotAddShippingChargeToSO { get; set; }

        public bool IgnoreCompanyDepositTerms { get; set; }
    }
}
