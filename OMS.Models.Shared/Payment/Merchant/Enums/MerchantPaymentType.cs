using System.ComponentModel;

namespace OMS.Models.Shared.Payment.Merchant.Enums
{
    /// <summary>
    /// Method of payment
    /// </summary>
    public enum MerchantPaymentType
    {
        /// <summary>
        /// Payment - common
        /// </summary>
        [Description("Sales")]
        Payment = 0,

        /// <summary>
        /// Values jump from 4 to 10 at AchCheck, so the numbers are not contiguous and should not
        /// be treated as a range.
        /// </summary>
        [Description("Refund")]
        Refund = 1,

        /// <summary>
        /// Payment from the credit card
        /// </summary>
        [Description("Credit Card Refund")]
        CreditCardRefund = 2,

        /// <summary>
        /// Payment from person check
        /// </summary>
        [Description("Check Refund")]
        CheckRefund = 3,
        
        /// <summary>
        /// Payment from cash payment
        /// </summary>
        [Description("Cash Refund")]
        CashRefund = 4,
        
        /// <summary>
        /// Payment via ACH
        /// </summary>
        [Description("ACH")]
        AchCheck = 10,

        /// <summary>
        /// Payment taken on the invoice entry page
        /// </summary>
        [Description("Invoice Entry Page")]
        InvoiceEntryPage = 11,

        [Description("By Customer")]
        ByCustomer = 12,
        [Description("Check")]
        Check = 13,
        [Description("Credit")]
        Credit = 14,
        [Description("Invoice")]
        Invoice = 15,
    }
}
