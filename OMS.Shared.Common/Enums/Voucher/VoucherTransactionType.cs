/*
 * Voucher transaction kinds, numbered 0 to 3 by declaration order. Reopen carries the Name
 * "Refill".
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Voucher;

public enum VoucherTransactionType
{
    [Name("Open")]
    Open = 0,

    [Name("Refill")]
    Reopen,

    [Name("Used for payment")]
    UsedForPayment,

    [Name("Return")]
    Return
}
