using OMS.Models.Shared.Payment.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Payment;

/// <summary>
/// Voucher part of a payment; Type is fixed to Voucher.
/// </summary>
public class PaymentVoucherDto : BasePaymentPartDto, IPaymentVoucher, IPaymentPartBase
{
    public long VoucherId { get; set; }

    public string VoucherNumber { get; set; }

    public override PaymentType Type => PaymentType.Voucher;
}
