/*
 * Carries the details of one card charge as plain settable properties with no logic of their own;
 * other code fills and reads them.
 */
using OMS.Models.Shared.Enums.Payment;
using OMS.Shared.Common.Discount.Data.Enums;

namespace OMS.Domain.Models.MerchantPayments
{
    /// <summary>
    /// What the merchant terminal reported for one card charge: approval, card, fees, tip,
    /// receipt and terminal.
    /// </summary>
    public class CreditCardPaymentInformationModel
    {
        public string ApprovalCode { get; set; }
        public NameItemModel SelectedCreditCardCompanyOption { get; set; }
        public CreditCardTypes SelectedCardTypeOption { get; set; }
        public MerchantPaymentCanceledInformationModel CanceledInformation { get; set; }
        public string CardNumberMask { get; set; }
        public bool IsPayFromEcom { get; set; }
        /// <summary>
        /// ExchangeRate is not nullable, so an unset rate reads as 0 rather than as absent.
        /// </summary>
        public decimal ExchangeRate { get; set; }
        /// <summary>
        /// The partner fee fields are nullable, so a charge with no fee can leave them null instead
        /// of 0.
        /// </summary>
        public decimal? PartnerFeePercentage { get; set; }
        public decimal? PartnerFeeAmount { get; set; }
        public string PartnerFeeCurrencyCode { get; set; }
        public string TextReceiptUrl { get; set; }
        public bool SendEmailAddress { get; set; }
        public string SendReceiptType { get; set; }
        public decimal? TipConfigValuePercentage { get; set; }
        /// <summary>
        /// TipConfigValueType is not nullable and holds the enum's default member when it is never
        /// set, even when the tip percentage is null.
        /// </summary>
        public DiscountType TipConfigValueType { get; set; }
        public decimal? TipTransactionAmount { get; set; }
        public string RequestOrigin { get; set; }
        public string Signature { get; set; }
        public string EmvApplicationId { get; set; }
        public string TerminalName { get; set; }
    }
}
