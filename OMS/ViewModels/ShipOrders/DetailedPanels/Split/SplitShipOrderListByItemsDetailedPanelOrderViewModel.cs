/*
 * Represents one ship order in the split panel. It groups the item rows of that order and exposes
 * order-level values from the model. The order holds only a weak reference to its panel. IsValid
 * combines this row's own errors with those of every item, and UpdateStatuses derives HasUom and
 * HasSlt from the items; both depend on Items having been set. SetSelection changes Selected
 * without touching any item.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;

namespace OMS.ViewModels.ShipOrders.DetailedPanels.Split;

public class SplitShipOrderListByItemsDetailedPanelOrderViewModel : EditViewModel<ShipOrderItemListDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private ObservableRangeCollection<SplitShipOrderListByItemsDetailedPanelItemViewModel> _items;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private bool _hasUom;
    private bool _hasSlt;
    private bool _selected;

    /// <summary>
    /// Weak so the order row does not keep the panel alive; ParentViewModel is null while no panel
    /// has been set.
    /// </summary>
    private WeakReferenceEx<SplitShipOrderListByItemsDetailedPanelViewModel> _parentViewModel;

    public SplitShipOrderListByItemsDetailedPanelOrderViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }
    
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

    public SplitShipOrderListByItemsDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;

        set => _parentViewModel = new WeakReferenceEx<SplitShipOrderListByItemsDetailedPanelViewModel>(value);
    }

    public ObservableRangeCollection<SplitShipOrderListByItemsDetailedPanelItemViewModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public bool Selected
    {
        get => _selected;
        set
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);
        }
    }

    public bool HasUom
    {
        get => _hasUom;
        set
        {
            _hasUom = value;
            RaisePropertyChanged(() => HasUom);
        }
    }

    public bool HasSlt
    {
        get => _hasSlt;
        set
        {
            _hasSlt = value;
            RaisePropertyChanged(() => HasSlt);
        }
    }

    public long ShipOrderId => Model.ShipOrderId;

    public string ShipOrderNumber => Model.ShipOrderNumber;

    /// <summary>
    /// A new NameDto is built on each read, typed as ShipOrder, so OpenOrderCommand can open this
    /// ship order like any linked transaction.
    /// </summary>
    public NameDto ShipOrder => new NameDto { Id = Model.ShipOrderId, Name = Model.ShipOrderNumber, BusinessObjectType = BusinessObjectType.ShipOrder };

    public NameDto SourceOrder => Model.SourceOrder;

    public string WarehouseName => Model.WarehouseName;

    public string CustomerPO => Model.CustomerPO;

    public DateTime? ActualShipDate => Model.ActualShipDate;

    public string CustomerName => Model.CustomerName;

    public ShipOrderStatus ShipOrderStatus => Model.ShipOrderStatus;

    public bool IsVendorPickUpOrder => Model.IsVendorPickUpOrder;

    /// <summary>
    /// A null Items collection makes the order invalid.
    /// </summary>
    public bool IsValid()
    {
        if (Items == null)
        {
            return false;
        }

        // All is true for an empty list, so an order with no items is valid when it has no errors
        // of its own.
        var itemsHasValidationErrors = Items.All(x => !x.HasErrors);
        return !HasErrors && itemsHasValidationErrors;
    }

    /// <summary>
    /// With a null Items collection, the previous flag values are kept.
    /// </summary>
    public void UpdateStatuses()
    {
        if (Items == null)
        {
            return;
        }

        HasUom = Items.Count(x => x.UnitOfMeasure != null) > 0;
        // True only when at least one item has a non-empty list; for example, items holding null,
        // an empty list and a one-entry list give true.
        HasSlt = Items.Where(x => x.LinkedShipmentLoadOrders != null).SelectMany(x => x.LinkedShipmentLoadOrders).Any();
    }
        
    /// <summary>
    /// Sets the backing field directly and raises the change itself; item rows are not updated.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// A null parameter does nothing.
    /// </summary>
    private void OpenOrder(NameDto nameDto)
    {
        if (nameDto == null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(nameDto.BusinessObjectType, nameDto.Id);
    }
}
