/*
 * Contract for an edit screen that holds a payment: its owner's id, type and name, its
 * IPaymentViewModel, and calls to hide the payment panel or tear the screen down.
 */
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels.Core.Payments.Interfaces;

public interface IEditViewModelWithPayment
{
    long? OwnerId { get; set; }

    UserType UserType { get; set; }

    string OwnerName { get; set; }

    IPaymentViewModel PaymentViewModel { get; set; }

    bool DoNotUpdateFreePaymentsOnChangeOwner { get; set; }

    void HidePaymentPanel();

    void HidePaymentPanelWithoutReset();

    void SetOwnerId(long? id);
    void Destroy();
}
