/*
 * Voucher payment part over a PaymentVoucherModel, with a read-only applied amount, a voucher id
 * and number.
 */
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IPaymentVoucherViewModel : IBasePaymentElementViewModel
{
    PaymentVoucherModel Model { get; set; }

    decimal? AppliedAmount { get; }

    long VoucherId { get; set; }

    string VoucherNumber { get; set; }
}
