using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The account lock an order's shipping override asks to pass: the credit hold, or the
    /// material cap of the order budget.
    /// </summary>
    public enum AccountLockOption
    {
        [Description("Credit Hold")]
        CreditHold = 0,

        [Description("Material Cap Items Exceeding")]
        MaterialCapItemsExceeding = 1,
    }
}
