using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// Distinguishes the card network shown to customers when checking out.
/// This is independent from the internal payment classification used in the ERP
/// (e.g. CreditCardVisa / CreditCardMasterCard / PaidOnAccount ...).
/// </summary>
public enum PaymentMethodType
{
    /// <summary>
    /// None is 0 and has no description. These numbers do not match ExtendedPaymentType or
    /// DashboardPaymentType, so do not cast between them.
    /// </summary>
    None = 0,

    [Description("Cash")]
    Cash = 1,

    [Description("Check")]
    Check = 2,

    [Description("Master Card")]
    MasterCard = 3,

    [Description("Visa")]
    Visa = 4,

    [Description("American Express")]
    AmericanExpress = 5,

    [Description("Discover")]
    Discover = 6,

    [Description("Diners Club")]
    Diners = 7,

    [Description("JCB")]
    Jcb = 8,

    [Description("Credit Card")]
    CreditCard = 9,
    [Description("Gift Card")]
    GiftCard = 10,
}
