/*
 * Lists refund kinds, each with a Description for display. The first ten count up implicitly from
 * Check as 0 to 9, and the rest are fixed from 12 to 24.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Values are implicit from zero starting at Check, unlike PaymentType, so the two numbering
    /// schemes do not line up.
    /// </summary>
    public enum RefundType
    {
        [Description("Check")]
        Check,
        [Description("American Express")]
        AmericanExpress,
        [Description("Discover")]
        Discover,
        [Description("MasterCard")]
        MasterCard,
        [Description("Visa")]
        Visa,
        /// <summary>
        /// Cash is 5 here but 0 in PaymentType, so a stored number cannot be carried from one enum
        /// to the other.
        /// </summary>
        [Description("Cash")]
        Cash,
        [Description("Credit Card Charge")]
        CreditCardCharge,
        [Description("Credit Card Credit")]
        CreditCardCredit,
        [Description("Diners")]
        Diners,
        [Description("Jcb")]
        Jcb,
        /// <summary>
        /// Jcb ends the implicit run at 9, so 10 and 11 belong to no member.
        /// </summary>
        [Description("Customer Credit")]
        CustomerCredit = 12,
        [Description("COD")]
        COD = 13,
        /// <summary>
        /// CreditCard at 14 is a general card kind, separate from the card brand members at 1 to 4,
        /// 8 and 9.
        /// </summary>
        [Description("Credit Card")]
        CreditCard = 14,
        [Description("Credit Card From Milara")]
        CreditCardFromMilara = 15,
        [Description("Deposit")]
        Deposit = 16,
        [Description("Future Deposit")]
        FutureDeposit = 17,
        [Description("Gift Card")]
        GiftCard = 18,
        [Description("Net Bank")]
        NetBank = 19,
        [Description("Other Payment")]
        OtherPayment = 20,
        [Description("PayPal")]
        PayPal = 21,
        [Description("Refund Sales Order Adjustment")]
        RefundSalesOrderAdjustment = 22,
        [Description("Vendor Credit")]
        VendorCredit = 23,
        /// <summary>
        /// CheckOrCash at 24 is the highest value.
        /// </summary>
        [Description("Check Or Cash")]
        CheckOrCash = 24,
    }
}
