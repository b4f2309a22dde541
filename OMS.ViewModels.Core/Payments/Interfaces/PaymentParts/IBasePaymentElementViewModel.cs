/*
 * Common contract for every payment part: its amount, order index, creation date, enabled and
 * UI-ignorable state, a remove command, and a back-reference to the owning IPaymentViewModel.
 */
using MireDex.Client.Commands;

namespace OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;

public interface IBasePaymentElementViewModel
{
    DelegateCommand RemoveItemCommand { get; }

    IPaymentViewModel ParentViewModel { get; set; }

    bool IsNew { get; }

    int Index { get; set; }

    decimal Amount { get; set; }

    DateTime CreateDate { get; set; }

    bool UIIgnorable { get; set; }

    /// <summary>
    /// Whether the part may be edited.
    /// </summary>
    bool IsEnabled { get; set; }

    void RaiseCanExecuteChanged();

    void Destroy();
}
