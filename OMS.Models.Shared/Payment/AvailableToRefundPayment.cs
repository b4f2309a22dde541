/*
 * Names a payment that can be refunded, with its refund type, an optional amount and whether it is
 * a merchant payment.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

public class AvailableToRefundPayment : NameDto
{
    public RefundType RefundType { get; set; }

    public decimal? Amount { get; set; }

    public bool MerchantPayment { get; set; }
}
