/*
 * Describes one application of a received payment to a business object: the payment, the target
 * and its type, the transaction kind, the amount, and an optional discount with its account.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Payment;

namespace OMS.Models.Shared.Payment;

public class AppliedTransactionShortInfo
{
    public long ReceivePaymentId { get; set; }

    public long AppliedToId { get; set; }

    public BusinessObjectType AppliedToType { get; set; }

    public ReceivePaymentTransactionType Type { get; set; }

    public decimal Amount { get; set; }

    public decimal? DiscountAmount { get; set; }

    public long? DiscountAccountId { get; set; }
}
