using OMS.Domain.Models.Payment.EventArgs;
using OMS.Shared.Common.Weak;
using MireDex.Client.Commands;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils.Settings.Terminal;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.ViewModels.Core.Payments.Interfaces;

/// <summary>
/// Contract for the panel that opens each payment kind and handles overpayment, change and refunds
/// for its parent document.
/// </summary>
public interface IPaymentPanelViewModel : IEditViewModelWithPayment
{
    /// <summary>
    /// Raised before a payment part is shown, so subscribers can adjust it; it is a weak event, so
    /// handlers do not keep subscribers alive.
    /// </summary>
    FastSmartWeakEvent<EventHandler<BeforePaymentPartShowEventArgs>> OnBeforePaymentPartShow { get; }

    DelegateCommand ApplyOverpaymentCommand { get; }

    DelegateCommand CancelOverpaymentCommand { get; }

    /// <summary>
    /// The bool argument is passed through as the isPos flag of the matching Show method.
    /// </summary>
    AsyncDelegateCommand<bool> ShowCreditCardPaymentCommand { get; }

    AsyncDelegateCommand<bool> ShowCheckPaymentCommand { get; }

    AsyncDelegateCommand<bool> ShowCashPaymentCommand { get; }

    SimpleAsyncDelegateCommand ShowOnAccountPaymentCommand { get; }

    DelegateCommand HidePaymentPanelCommand { get; }

    AsyncDelegateCommand<bool> ShowCreditPaymentCommand { get; }

    IPaymentBasedViewModel ParentViewModel { get; set; }

    /// <summary>
    /// The payments total the panel's payment editor last calculated.
    /// </summary>
    decimal CalculatedPayments { get; }

    /// <summary>
    /// Whether the panel offers the given point-of-sale payment action.
    /// </summary>
    bool HasPaymentAction(PointOfSalePaymentActionType actionType);

    bool CanRemovePayments { get; set; }

    /// <summary>
    /// The spelling of ShowCheks is part of the contract; renaming it breaks bindings and
    /// implementations.
    /// </summary>
    bool ShowCash { get; set; }
    bool ShowCheks { get; set; }
    bool ShowCreditCard { get; set; }
    bool ShowCredit { get; set; }

    bool ShowPaymentPanel { get; set; }

    bool ShowOverpaymentDialog { get; set; }

    /// <summary>
    /// Shows the overpayment dialog for the given amount and returns the user's choice;
    /// OverpaymentDialogResult holds any extra result.
    /// </summary>
    Task<bool> ShowOverpaymentDialogAsync(decimal overpayment = 0, bool canGiveChange = true,
                                          bool notProcessed = false, bool canPayInvoices = false);

    object OverpaymentDialogResult { get; set; }

    void RaiseCanExecuteChanged();

    Task Initialize();

    bool CanRefund { get; set; }

    bool CanGiveChange { get; set; }

    bool DisableCheckRefunds { get; set; }

    /// <summary>
    /// Null when no unapplied credit amount is set.
    /// </summary>
    decimal? UnAppliedCreditAmount { get; set; }

    bool IsPos { get; set; }

    bool IsWalkIn { get; set; }

    bool ShowClose { get; set; }

    /// <summary>
    /// The payment type the panel was opened for; null when none was chosen.
    /// </summary>
    OMS.Shared.Common.Enums.PaymentType? SelectedPaymentType { get; set; }

    /// <summary>
    /// Whether the panel offers paying a deposit (set by the invoice quick view for invoices).
    /// </summary>
    bool ShowDepositOption { get; set; }

    /// <summary>
    /// When set, this amount is used as the amount due in place of the computed one.
    /// </summary>
    decimal? OverrideDueAmount { get; set; }

    /// <summary>
    /// Clears the payment parts the panel holds.
    /// </summary>
    void DeletePayment();

    /// <summary>
    /// Loads into the panel the payments of the given invoices (of the parent's own id when none
    /// are given); setIsView shows them as processed.
    /// </summary>
    Task FillPayment(IPaymentBasedViewModel parentViewModel, bool setIsView, IList<long> ids = null);

    Task<bool> ShowCashPayment(bool isPos);
    /// <summary>
    /// Check and card dialogs return a nullable bool so that a third outcome can be told apart from
    /// yes and no.
    /// </summary>
    Task<bool?> ShowCheckPayment(bool isPos);
    Task<bool?> ShowCreditCardPayment(bool isPos);
    Task<bool> ShowCreditPayment(bool isPos);
    Task<bool> ShowOnAccountPayment();
    /// <summary>
    /// The order's warehouse id is passed so the gift card or voucher lookup can be scoped to it;
    /// null is allowed.
    /// </summary>
    Task<bool> ShowGiftCardPayment(long? orderWarehouseId);
    Task<bool> ShowVoucherPayment(long? orderWarehouseId);
    /// <summary>
    /// Every payment part the panel holds (cards, cash, checks, gift cards, vouchers, on account).
    /// </summary>
    IEnumerable<OMS.ViewModels.Core.Payments.Interfaces.PaymentParts.IBasePaymentElementViewModel> PaymentElements { get; }
}
