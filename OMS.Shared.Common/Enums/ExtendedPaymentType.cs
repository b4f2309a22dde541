/*
 * Lists payment kinds and splits credit cards by network, with display text in Description
 * attributes.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum ExtendedPaymentType
    {
        /// <summary>
        /// Cash to Voucher take implicit values 0 to 8, and BankTransfer then jumps to 10.
        /// </summary>
        [Description("Cash")]
        Cash,
        [Description("Check")]
        Check,
        [Description("Credit Card - Amex")]
        CreditCardAmericanExpress,
        [Description("Credit Card - Visa")]
        CreditCardVisa,
        [Description("Credit Card - Master Card")]
        CreditCardMasterCard,
        [Description("Credit Card - Discover")]
        CreditCardDiscover,
        [Description("Credit Card - Other ")]
        CreditCardOther,
        [Description("Gift Card")]
        GiftCard,
        [Description("Voucher")]
        Voucher,
        [Description("Bank Transfer")]
        BankTransfer = 10,
        [Description("Diners")]
        Diners = 11,
        [Description("PO")]
        PO = 14,

        /// <summary>
        /// CreditCard = 16 is a generic card value, separate from the per-network card members.
        /// </summary>
        [Description("Credit Card")]
        CreditCard = 16,
    }
}
