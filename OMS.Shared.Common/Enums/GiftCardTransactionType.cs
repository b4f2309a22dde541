/*
 * Types a gift card transaction; the member Reopen displays as "Refill" through its Name
 * attribute.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum GiftCardTransactionType
    {
        [Name("Open")]
        Open = 0,
        [Name("Refill")]
        Reopen = 1,
        [Name("Used for payment")]
        UsedForPayment = 2,
        [Name("Return")]
        Return = 3
    }
}
