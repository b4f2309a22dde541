/*
 * Cash payment part over a PaymentCashModel, adding a read-only applied amount, a check number and
 * a deposit id.
 */
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IPaymentCashViewModel : IBasePaymentElementViewModel
{
    PaymentCashModel Model { get; set; }

    decimal? AppliedAmount { get; }

    string CheckNumber { get; set; }

    long? DepositId { get; set; }
}
