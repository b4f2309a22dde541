/*
 * Represents one order row in the bulk payment detailed panel. The display properties read
 * straight from the OrderForPaymentDto model and return null while no model is set. Opening the
 * transaction is passed to the parent panel, which is held through a WeakReferenceEx and read
 * through its Target.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;

public class InvoiceBulkPaymentDetailedPaymentItemViewModel : EditViewModel<OrderForPaymentDto>
{
    WeakReferenceEx<InvoiceBulkPaymentQuickViewDetailedPanelViewModel> _parentViewModel;

    public InvoiceBulkPaymentDetailedPaymentItemViewModel(
		IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
	{
	}
	public SimpleAsyncDelegateCommand OpenTransactionCommand => GetAsyncCommand(() => OpenTransactionCommand, OpenTransaction);
    public InvoiceBulkPaymentQuickViewDetailedPanelViewModel ParentViewModel
    {
        // Returns null when no parent was ever assigned or when the reference's Target is null.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<InvoiceBulkPaymentQuickViewDetailedPanelViewModel>(value);
    }
    /// <summary>
    /// A plain auto-property; nothing in this class sets it, so the value comes from whoever builds
    /// the row.
    /// </summary>
    public int LineNumber { get; set; }
    public string Id => Model?.Number;
    public string Number => Model?.Number;
    public DateTime? Date => Model?.Date;
    public string Terms => Model?.PaymentTermsType;
    public decimal? OriginalAmount => Model?.TotalAmount;
    public decimal? PaidAmount => Model?.PaidAmount;
    public decimal? OpenBalance => Model?.OpenBalance;

    private async Task OpenTransaction()
    {
        // With no parent the command does nothing. Otherwise the order's Id and Type go to the
        // panel, which opens the transaction.
        if (ParentViewModel is not null)
        {
            await ParentViewModel.OpenTransaction(Model.Id, Model.Type);
        }
    }
}
