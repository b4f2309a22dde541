/*
 * Holds a customer's payment and billing settings: account number, payment, delivery and LTL
 * terms, credit limits, price level and discount, grace period, tax id and carrier billing
 * accounts. Several values come in pairs, a Root variant next to the customer's own. The code here
 * never combines them, so whoever fills or reads the object decides which one applies.
 * CustomerSaveBaseModel carries it as PaymentSetting when a customer is saved.
 */
using OMS.Models.Shared.PaymentTerm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Customer
{
    public class CustomerPaymentSettingDto : BaseDto
    {
        public string AccountNo { get; set; }
        public long? PaymentTermId { get; set; }
        /// <summary>
        /// Each Root member sits next to a customer value of the same name. The DTO stores both and
        /// does no fallback between them.
        /// </summary>
        public long? RootPaymentTermId { get; set; }
        public PaymentTermDto PaymentTerm { get; set; }
        public PaymentTermDto RootPaymentTerm { get; set; }
        public long? PreferredDeliveryMethodId { get; set; }
        public long? PreferredPaymentMethodId { get; set; }
        public decimal? CreditLimit { get; set; }
        public decimal? RootCreditLimit { get; set; }
        public long? PriceLevelId { get; set; }
        public bool Consignment { get; set; }
        public long? CustomerId { get; set; }
        public decimal? DiscountPrice { get; set; }
        public DiscountType DiscountPriceType { get; set; }
        /// <summary>
        /// Unlike CreditLimit this is not nullable, so an unset value reads as 0.
        /// </summary>
        public decimal CompanyCreditLimit { get; set; }
        public AcknowledgementType AcknowledgementType { get; set; }
        public int? GracePeriodInDays { get; set; }
        public int? RootGracePeriodInDays { get; set; }
        public UpdateCustomerPriceType UpdateCustomerPriceType { get; set; }
        public string TaxId { get; set; }
        public bool ChargeCC { get; set; }

        public string UPSPaymentAccount { get; set; }
        public string FedexPaymentAccount { get; set; }
        public string UPSThirdPartyAccountZipCode { get; set; }
        public string UPSThirdPartyAccountCountryCode { get; set; }
        public long? LtlPaymentTermId { get; set; }
        public DynamicDictionaryItemDto LtlPaymentTerm { get; set; }
        public string COName { get; set; }
        public bool DoNotAddShippingChargeToSO { get; set; }
        public bool IgnoreCompanyDepositTerms { get; set; }

        /// <summary>
        /// Returns AccountNo as it is, so a setting with no account number prints as null.
        /// </summary>
        public override string ToString()
        {
            return AccountNo;
        }
    }
}
