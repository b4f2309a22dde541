/*
 * Contract for one selectable applied-credit entry wrapping an AppliedCreditPaymentModel, with its
 * number, open balance, applied amount and memo.
 */
using OMS.Domain.Models.Payment;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IFreePaymentViewModel
{
    AppliedCreditPaymentModel Model { get; set; }

    bool HasErrors { get; }

    bool Selected { get; set; }

    string Number { get; set; }

    decimal OpenBalance { get; set; }

    decimal AppliedAmount { get; set; }

    string AppliedMemo { get; set; }

    void SetSelection(bool value);
}
