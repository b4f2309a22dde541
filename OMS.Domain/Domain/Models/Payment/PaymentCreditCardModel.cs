/*
 * Represents a card tender on a received payment. Besides the merchant fields from its base, it
 * holds the card type, display name and saved card id, an optional surcharge, deposit targets, and
 * store location. A separate group carries the merchant charge details: a reference number, an
 * instance id, and current, original and status information objects.
 */
using OMS.Domain.Models.Payment;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Base;

namespace OMS.Domain.Models.Payment
{
    public class PaymentCreditCardModel : MerchantPaymentBaseModel, IPaymentCreditCard
    {
        #region Properties
        /// <summary>
        /// The surcharge is kept both as a percent and as an amount, and this class does not derive
        /// one from the other.
        /// </summary>
        public decimal? CreditCardChargePercent { get; set; }
        public decimal? CreditCardChargeAmount { get; set; }
        public CreditCardTypes CardType { get; set; }
        public string DisplayName { get; set; }
        public long? CreditCardId { get; set; }
        public ChartOfAccountShortInfoDto VendorCreditCardChartOfAccount { get; set; }
        public bool SendEmail { get; set; }
        public string Memo { get; set; }
        public long? DepositToChartOfAccountId { get; set; }
        public long? DepositVendorId { get; set; }

        /// <summary>
        /// The card's security code as entered, and the tender's description.
        /// </summary>
        public string SecurityCode { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// The store location the tender was taken at, and its description as shown.
        /// </summary>
        public StoreLocationDto? StoreLocation { get; set; }
        public string StoreLocationDescription { get; set; }
        #endregion

        #region Merchant charge details
        public string ReferenceNumber { get; set; }
        public System.Guid? InstanceId { get; set; }
        public OMS.Domain.Models.MerchantPayments.CreditCardPaymentInformationModel CreditCardPaymentInformation { get; set; }
        /// <summary>
        /// This is a separate reference from CreditCardPaymentInformation, so assigning one does
        /// not replace the other.
        /// </summary>
        public OMS.Domain.Models.MerchantPayments.CreditCardPaymentInformationModel OriginalCreditCardPaymentInformation { get; set; }
        public OMS.Domain.Models.MerchantPayments.CreditCardPaymentStatusModel CreditCardPaymentStatus { get; set; }
        #endregion
    }
}
