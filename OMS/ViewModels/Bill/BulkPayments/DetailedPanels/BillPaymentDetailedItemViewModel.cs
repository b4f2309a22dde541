using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Threading.Tasks;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common;
using OMS.Domain.Models.Bill;

namespace OMS.ViewModels.Bill.BulkPayments.DetailedPanels;

public class BillPaymentDetailedItemViewModel : EditViewModel<UnpaidBillListItemModel>
{
    #region Fields

    /// <summary>
    /// Held weakly so that this row does not keep its parent panel alive. ParentViewModel returns
    /// null once the parent has been collected.
    /// </summary>
    private WeakReferenceEx<BillPaymentQuickViewDetailedPanelViewModel> _parentViewModel;

    #endregion

    #region Constructors

    public BillPaymentDetailedItemViewModel(
        ViewModels.Core.Validation.IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        OMS.Utils.Helpers.Messenger.Messenger messenger) 
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }
    #endregion Constructors

    #region Properties

    /// <summary>
    /// The command is fetched through GetAsyncCommand on every read instead of being built in the
    /// constructor.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenTransactionCommand => GetAsyncCommand(() => OpenTransactionCommand, OpenTransaction);
    public BillPaymentQuickViewDetailedPanelViewModel ParentViewModel
    {
        // Every assignment wraps the value in a new weak reference. Assigning null therefore makes
        // the getter return null.
        set => _parentViewModel = new WeakReferenceEx<BillPaymentQuickViewDetailedPanelViewModel>(value);
        get => _parentViewModel?.Target;
    }

    public int LineNumber { get; set; }
    public string Number => Model?.BillNumber;
    public DateTime? Date => Model?.BillDate;
    public string Terms => Model?.PaymentTermsType;
    public decimal? OriginalAmount => Model?.OriginalAmount;
    public decimal? PaidAmount => Model?.PaidAmount;
    /// <summary>
    /// Null when there is no model, or when either the model's OpenBalance or its PaidAmount is
    /// null, because lifted decimal subtraction yields null. For example, 500 open and 200 paid
    /// displays as 300.
    /// </summary>
    public decimal? OpenBalance => Model?.OpenBalance - Model?.PaidAmount;


    /// <summary>
    /// Falls back to None when there is no model, so callers never see a null type.
    /// </summary>
    public BusinessObjectType Type => Model?.Type ?? BusinessObjectType.None;

    #endregion
    #region Methods

    /// <summary>
    /// Opens this row's bill (or other paid document of the row's type) through the parent
    /// panel's transaction navigation.
    /// </summary>
    private async Task OpenTransaction()
    {
        // Model is dereferenced directly here, so this throws if the command runs before a model
        // is set. The bill is identified by its Type and Id, and is opened through the parent panel.
        await ParentViewModel.OpenTransaction(Model.Id, Type);
    }
    #endregion Methods
}
