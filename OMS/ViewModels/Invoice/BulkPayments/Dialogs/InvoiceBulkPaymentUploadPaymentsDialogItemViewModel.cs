/*
 * An editable row in the upload-payments dialog that wraps one order offered for payment.
 * Validation attributes hold the payment between 0.001 and the open balance, and the write-off
 * within what the payment leaves unpaid. Changing the selection asks the parent dialog to refresh
 * its command state, and the open-invoice command passes the order id through ViewParams before
 * showing the invoice dialog.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Models.Shared.Payment;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.Invoice.BulkPayments.Dialogs;

public class InvoiceBulkPaymentUploadPaymentsDialogItemViewModel : EditViewModel<OrderForPaymentDto>, ISelectableItemViewModel
{
    private readonly NavigationExplorer _navigationExplorer;

    /// <summary>
    /// Parent dialog is held through WeakReferenceEx and is null until ParentViewModel is assigned.
    /// </summary>
    private WeakReferenceEx<InvoiceBulkPaymentUploadPaymentsDialogViewModel> _parentViewModel;
    private bool _selected;

    public InvoiceBulkPaymentUploadPaymentsDialogItemViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger, 
        NavigationExplorer navigationExplorer) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
    }


    public DelegateCommand OpenInvoiceCommand => GetCommand(() => OpenInvoiceCommand, OpenInvoice);

    public InvoiceBulkPaymentUploadPaymentsDialogViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<InvoiceBulkPaymentUploadPaymentsDialogViewModel>(value);
    }

    /// <summary>
    /// After the value is stored, the parent re-checks its commands so they track the selection;
    /// this is skipped when no parent is set.
    /// </summary>
    public bool Selected { get => _selected; set { SetProperty(() => Selected, ref _selected, value); ParentViewModel?.RaiseCanExecuteChanged(); } }

    public decimal OpenBalance => Model.OpenBalance;
    
    /// <summary>
    /// The rule Order values number the checks: payment present, then at least 0.001, then not
    /// above OpenBalance.
    /// </summary>
    [RequiredRuleAttribute(Order = 0)]
    [NumericMinValueRuleAttribute(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    [LessThanOrEqualsNumericRuleAttribute(Order = 2, OppositeProperty = "OpenBalance")]
    public decimal? Payment => Model.Payment;

    /// <summary>
    /// Example: OpenBalance 100 with Payment 30 gives 70; a null payment counts as 0, so the limit
    /// is 100.
    /// </summary>
    public decimal MaxWriteOffAmmount => OpenBalance - (Payment ?? 0);
    
    [LessThanOrEqualsNumericRuleAttribute(Order = 0, OppositeProperty = "MaxWriteOffAmmount", ErrorMessage = "Should not be more than {0:#,0.##}")]
    public decimal? WriteOffAmount => Model.WriteOffAmount;

    private void OpenInvoice()
    {
        // The id is written into the shared ViewParams before the invoice dialog is shown.
        ViewParams["Id"] = Model.Id;
        _navigationExplorer.ShowInvoiceDialog();
    }
}
