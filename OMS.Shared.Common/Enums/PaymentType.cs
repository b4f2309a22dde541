/*
 * Lists the payment kinds, each with a Description that holds its display text. Members up to
 * BankTransfer count up implicitly from Cash, and the rest have fixed numbers with gaps between
 * them.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Members after Cash take implicit values in declaration order, so new kinds go at the end to
    /// keep stored numbers stable.
    /// </summary>
    public enum PaymentType
    {
        [Description("Cash")]
        Cash = 0,
        [Description("Check")]
        Check,
        [Description("Credit Card")]
        CreditCard,
        [Description("Cash Back")]
        CashBack,
        [Description("Discount")]
        Discount,
        [Description("Vendor Cash")]
        VendorCash,
        [Description("Vendor Check")]
        VendorCheck,
        [Description("Vendor Credit Card")]
        VendorCreditCard,
        [Description("Gift Card")]
        GiftCard,
        [Description("Account")]
        Account,
        [Description("Save Without Payment")]
        SaveWithoutPayment,
        [Description("Redeem Gift Card")]
        RedeemGiftCard,
        [Description("Voucher")]
        Voucher,
        [Description("Bank Transfer")]
        BankTransfer,
        /// <summary>
        /// BankTransfer ends the implicit run at 13. Values 14, 16, 17, 21 and 23 belong to no
        /// member, so a cast to any of them gives a value with no Description.
        /// </summary>
        [Description("Po")]
        Po = 15,

        [Description("Balance Transfer")]
        BalanceTransfer = 18,
        [Description("Credit")]
        Credit = 19,
        [Description("No Charge")]
        NoCharge = 20,
        [Description("Order Unpaid")]
        OrderUnpaid = 22,
        [Description("Debit Card")]
        DEBIT_CARD = 24,
    }
}
