/*
 * One row of the payout details panel, wrapping a register check. It exposes the check's number,
 * memo, amount and owner name, and it tracks a selection flag. Its commands open the linked
 * document, the owner, or the check itself through the transaction navigation helper. The owner is
 * treated as a customer when CustomerName has text and as a vendor otherwise. The parent panel is
 * held through a WeakReferenceEx.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CashRegister.PayoutDetails;

public class PayoutDetailsPanelItemViewModel : EditViewModel<PayoutDetailsRegisterCheckDto>, ISelectableItemViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private WeakReferenceEx<PayoutDetailsPanelViewModel>? _parentViewModel;
    private bool _selected;

    public PayoutDetailsPanelItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    public PayoutDetailsPanelViewModel? ParentViewModel
    {
        // Returns the parent held in the WeakReferenceEx, or null when no parent was set.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PayoutDetailsPanelViewModel>(value);
    }


    public DelegateCommand OpenLinkedDocumentCommand => GetCommand<DelegateCommand, INameModel?>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
    public DelegateCommand OpenOwnerEditFromListCommand => GetCommand<DelegateCommand, NameDto?>(() => OpenOwnerEditFromListCommand, OpenOwnerEdit);
    public DelegateCommand OpenCheckEditFromListCommand => GetCommand<DelegateCommand, NameDto?>(() => OpenCheckEditFromListCommand, OpenCheckEdit);

    /// <summary>
    /// Shows the vendor name whenever the customer name is null or empty.
    /// </summary>
    public string CustomerName => OwnerType == BusinessObjectType.Customer
        ? Model.CustomerName
        : Model.VendorName;

    public string Number => Model.Number;
    public string Memo => Model.Memo;
    public decimal? Amount => Model.Amount;
    public bool Selected => _selected;
    /// <summary>
    /// Writes through the interface go to SetSelection, so the public read-only Selected still
    /// raises its change notification.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => SetSelection(value); }

    private BusinessObjectType OwnerType => string.IsNullOrEmpty(Model.CustomerName)
        ? BusinessObjectType.Vendor
        : BusinessObjectType.Customer;

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    private void OpenLinkedDocument(INameModel? model)
    {
        // A missing model or a model without an Id opens nothing.
        if (model == null || model.Id == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id);
    }
    private void OpenOwnerEdit(NameDto? model)
    {
        // The command parameter is not used. The row's own Model decides what opens, and a row
        // without an Id opens nothing.
        if (Model == null || Model.Id == null)
        {
            return;
        }

        // The owner id is taken from CustomerId or VendorId, matching the type chosen by
        // OwnerType.
        if (OwnerType == BusinessObjectType.Customer)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Customer, Model.CustomerId);
        }
        else
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Vendor, Model.VendorId);
        }
    }
    private void OpenCheckEdit(NameDto? model)
    {
        if (Model == null || Model.Id == null)
        {
            return;
        }

            // Opens the check using the row's own Id.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Check, Model.Id);

    }
}
