using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// What an account lock's order reference tier locks on: the customer's credit hold (cash in
    /// advance), or an order budget whose material cap is exceeded.
    /// </summary>
    public enum AccountLockReferenceOption
    {
        [Description("None")]
        None = 0,

        [Description("Customer Credit Hold")]
        CustomerCreditHold = 1,

        [Description("Material Cap Items Exceeding")]
        MaterialCapItemsExceeding = 2,
    }
}
