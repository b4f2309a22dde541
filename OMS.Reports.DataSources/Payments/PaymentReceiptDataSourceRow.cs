/*
 * Payment receipt header built on BaseReportRow: who paid, when and how, the total, the lines in
 * Items and card processor details. The members from MerchantTransactionId to MerchantCheckNumber
 * describe a merchant payment, next to the HasMerchant flag. BillPaymentFormBuilderFields carries
 * caption and visibility settings and stays null unless the caller sets it.
 */
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Enums;

namespace OMS.Reports.DataSources.Payments
{
    [HighlightedClass]
    public class PaymentReceiptDataSourceRow : BaseReportRow
    {
        [HighlightedMember] public string CustomerName { get; set; }
        [HighlightedMember] public string CustomerDisplayName { get; set; }
        [HighlightedMember] public string ReceivedFrom { get; set; }
        [HighlightedMember] public DateTime? DateReceived { get; set; }
        [HighlightedMember] public string PaymentNumber { get; set; }
        [HighlightedMember] public string PaymentMethod { get; set; }
        [HighlightedMember] public string CheckNumber { get; set; }
        [HighlightedMember] public string CreditCardType { get; set; }
        /// <summary>
        /// Nothing here initializes Items, so it is null until assigned.
        /// </summary>
        [HighlightedMember] public List<PaymentReceiptDataSourceItemRow> Items { get; set; }
        [HighlightedMember] public decimal? PaymentAmount { get; set; }
        [HighlightedMember] public string MerchantTransactionId { get; set; }
        [HighlightedMember] public string MerchantAuthCode { get; set; }
        [HighlightedMember] public string MerchantMaskedCardNumber { get; set; }
        [HighlightedMember] public string MerchantCardType { get; set; }
        [HighlightedMember] public string MerchantName { get; set; }
        [HighlightedMember] public decimal? MerchantAmount { get; set; }
        [HighlightedMember] public bool HasMerchant { get; set; }
        [HighlightedMember] public MerchantPaymentType MerchantType { get; set; }
        [HighlightedMember] public string MerchantCheckNumber { get; set; }
        [HighlightedMember] public UserType UserType { get; set; }
        /// <summary>
        /// ApliedAmount and PutOnBalance are non-nullable decimals, unlike PaymentAmount and
        /// MerchantAmount, so they read 0 when unset.
        /// </summary>
        [HighlightedMember] public decimal ApliedAmount { get; set; }
        [HighlightedMember] public decimal PutOnBalance { get; set; }

        // Bill Payment Form Builder
        [HighlightedMember] public BillPaymentFormBuilderDataSourceRow BillPaymentFormBuilderFields { get; set; }
    }
}
