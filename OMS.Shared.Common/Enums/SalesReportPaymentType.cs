/*
 * Payment types for sales reports; None is -1, so default(SalesReportPaymentType) is Cash, not
 * None.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SalesReportPaymentType
    {
        [Description("")]
        None = -1,
        [Name("Cash")]
        Cash = 0,
        [Name("Credit card")]
        CreditCard,
        [Name("Check")]
        Check,
        [Name("Credit on Account")]
        CreditOnAccount,
        [Name("Used from Account")]
        CreditFromAccount,
        [Name("Applied on Account")]
        AppliedOnAccount,
        [Name("Gift card")]
        GiftCard,
        [Name("Voucher")]
        Voucher,
        [Name("Multi")]
        Multi,
        /// <summary>
        /// From Manual on, members carry no Name attribute; they are numbered 9 to 12.
        /// </summary>
        Manual,
        Mastercard,
        StripeCard,
        Visa,
    }
}
