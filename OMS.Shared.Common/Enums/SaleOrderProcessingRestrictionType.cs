/*
 * Lists the kinds of restriction on sale order processing. The first six carry Name and
 * Description labels, while those numbered 6 to 9 carry only a Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Explicit values from 0 to 5 keep stored restriction kinds stable; None at zero means no
    /// restriction.
    /// </summary>
    public enum SaleOrderProcessingRestrictionType
    {
        [Name("None")]
        [Description("None")]
        None = 0,
        [Name("Deposit required")]
        [Description("Deposit required")]
        Deposit = 1,
        [Name("Past due")]
        [Description("Past due")]
        PastDue = 2,
        [Name("Account lock")]
        [Description("Account lock")]
        AccountLock = 3,
        [Name("Shipping payment")]
        [Description("Shipping payment")]
        ShippingPayment = 4,
        [Name("Customer PO missing")]
        [Description("Customer PO missing")]
        CustomerPoMissing = 5,

        /// <summary>
        /// From OnPrintOrderMoneyResult at 6 through ExcessDeposit at 9 there is no Name attribute,
        /// so a Name lookup finds nothing for these four.
        /// </summary>
        [Description("On Print Order Money Result")]
        OnPrintOrderMoneyResult = 6,
        [Description("Account Due")]
        AccountDue = 7,
        [Description("Credit Hold")]
        CreditHold = 8,
        [Description("Excess Deposit")]
        ExcessDeposit = 9,
    }
}
