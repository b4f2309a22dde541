/*
 * Represents one suggested replacement lot listed under an allocated lot in the flip panel. It
 * exposes the suggestion's model data and commands that open the linked order, the customer, or
 * the lot history. Its selection flag re-runs the whole panel's validation on every change. Its
 * error text is not its own: it reads the parent allocated lot's ValidationError and shows it only
 * while this row is selected.
 */
using System.Linq.Expressions;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Lots.Models;
using OMS.Models.Shared.PickOrder.Flip;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.PickOrder.Edit.DetailedPanels;

public class PickOrderFlipSuggestedLotViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
    Messenger messenger, NavigationExplorer navigationExplorer, ITransactionNavigationHelper transactionNavigationHelper)
    : EditViewModel<PickOrderItemFlipSuggestedLotModel>(validationManager, viewParams, navigationManager, messenger), ISelectableItemViewModel
{
    private readonly NavigationExplorer _navigationExplorer = navigationExplorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper = transactionNavigationHelper;
    private bool _selected;
    private WeakReferenceEx<PickOrderFlipAllocatedLotViewModel>? _parentViewModel;

    public DelegateCommand ShowLotsHistoryCommand => GetCommand(() => ShowLotsHistoryCommand, ShowLotsHistory);

    public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, OpenOrder);

    public DelegateCommand OpenCustomerCommand => GetCommand(() => OpenCustomerCommand, OpenCustomer);

    public PickOrderFlipAllocatedLotViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        // The parent is stored through WeakReferenceEx and read back through its Target, so the
        // getter can yield null.
        set => _parentViewModel = new WeakReferenceEx<PickOrderFlipAllocatedLotViewModel>(value);
    }

    public long? LotId => Model?.Id;

    public string? LotName => Model?.LotName;

    public decimal LotQty => Model?.LotQty ?? 0;

    public long? CustomerId => Model?.CustomerId;

    public string? CustomerName => Model?.CustomerName;

    public string? OrderNumber => Model?.OrderNumber;

    public long? OrderId => Model?.OrderId;

    public BusinessObjectType? OrderType => Model?.OrderType;

    public long? OrderItemId => Model?.OrderItemId;

    public string? WarningMessage => Model?.WarningMessage;

    /// <summary>
    /// Lot history is offered only for suggestions that come from a sale order and carry a
    /// customer.
    /// </summary>
    public bool CanShowHistory => Model is
    {
        CustomerId: not null
    } && Model.OrderType == BusinessObjectType.SaleOrder;

    public string? ValidationError => ParentViewModel?.ValidationError;

    /// <summary>
    /// Unselected rows under a failing allocated lot show no error; only selected rows do.
    /// </summary>
    public bool HasValidationError => !string.IsNullOrEmpty(ValidationError) && Selected;

    public bool Selected => _selected;
    /// <summary>
    /// The public Selected is read-only, so selection changes only through this interface member.
    /// Every set, even to the same value, goes up two levels and calls the panel's ValidateLots.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); ParentViewModel?.ParentViewModel?.ValidateLots(); } }

    /// <summary>
    /// Called by the panel after it rewrites parent errors. Both properties are computed from the
    /// parent, so no setter here would announce their change.
    /// </summary>
    public void RaiseValidation()
    {
        RaisePropertyChanged(() => ValidationError, force: true);
        RaisePropertyChanged(() => HasValidationError, force: true);
    }

    private void OpenOrder()
    {
        // Opening a transaction needs both the id and its business object type.
        if (OrderId is null || OrderType is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(OrderType.Value, OrderId.Value);
    }

    private void OpenCustomer()
    {
        if (CustomerId is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Customer, CustomerId);
    }

    private void ShowLotsHistory()
    {
        if (!CanShowHistory)
        {
            return;
        }

        // Describes a history lookup for this warehouse and customer, the panel's item, and a
        // single sale order id (0 when the order id is missing). It is placed in ViewParams under
        // "InputModel" before ShowLotHistory is called.
        LotsHistoryInputModel inputModel = new()
        {
            WarehouseId = Model.WarehouseId,
            CustomerId = Model.CustomerId,
            CurrentItemId = ParentViewModel.ParentViewModel.ItemId,
            SaleOrderIds = new List<long>()
            {
                Model.OrderId ?? 0
            },
            UnitOfMeasureId = Model.UnitOfMeasureId
        };

        ViewParams["InputModel"] = inputModel;

        _navigationExplorer.ShowLotHistory();
    }
}
