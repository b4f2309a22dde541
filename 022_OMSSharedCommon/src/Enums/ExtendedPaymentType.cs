using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Implicit numbering runs from Cash 0 to Voucher 8. Inserting a card kind in the middle shifts
    /// every later value.
    /// </summary>
    public enum ExtendedPaymentType
    {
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
        [Description("American Express")]
        AmericanExpress,
        [Description("Bank Transfer")]
        BankTransfer,
        [Description("Diners")]
        Diners,
        [Description("Discover")]
        Discover,
        [Description("Master Card")]
        MasterCard,
        [Description("PO")]
        PO,
        [Description("Visa")]
        Visa,

        [Description("Credit Card")]
        CreditCard,
    }
}
