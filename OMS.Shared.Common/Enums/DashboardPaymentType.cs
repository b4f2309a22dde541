/*
 * Lists payment kinds shown on a dashboard. Each member carries its display text in a Description
 * attribute.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum DashboardPaymentType
{
    /// <summary>
    /// No member sets a number, so values run from Cash = 0 to Visa = 11 in declaration order;
    /// inserting or reordering members shifts every later value.
    /// </summary>
    [Description("Cash")] Cash,
    [Description("Check")] Check,
    [Description("Credit Card")] CreditCard,
    [Description("Redeem Gift Card")] RedeemGiftCard,
    [Description("On Account")] OnAccount,
    [Description("Gift Card")] GiftCard,
    [Description("Paid On Account")] PaidOnAccount,
    [Description("Redeem Voucher")] RedeemVoucher,
    [Description("Manual")]
    Manual,
    [Description("Mastercard")]
    Mastercard,
    [Description("Stripe Card")]
    StripeCard,
    [Description("Visa")]
    Visa,
}
