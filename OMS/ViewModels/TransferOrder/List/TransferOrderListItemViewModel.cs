/*
 * Wraps one TransferOrderListDto row of the transfer order list for binding. Most members read
 * straight through to Model, while FromStock and ToStock live on the item and raise change
 * notifications. Setting Selected stores the value, raises its change and then asks the parent
 * list to recheck its select-all state. SetSelection does only the first two steps, so the list
 * can change rows without triggering that check.
 */
using MireDex.Client.ViewModels;

using OMS.Models.Shared.Base;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;

namespace OMS.ViewModels.TransferOrder.List;

public class TransferOrderListItemViewModel : NotificationObject, IBaseListItemModel, ISelectableItemViewModel
{
    /// <summary>
    /// The parent is reached only through this wrapper's Target, so ParentViewModel may be null and
    /// every call through it is null-conditional.
    /// </summary>
    private WeakReferenceEx<TransferOrderListViewModel> _parentViewModel;
    private bool _selected;
    private decimal? _fromStock;
    private decimal? _toStock;

    public TransferOrderListItemViewModel(
        TransferOrderListDto model,
        TransferOrderListViewModel parentViewModel)
    {
        Model = model;
        ParentViewModel = parentViewModel;
    }

    public TransferOrderListDto Model { get; }

    public TransferOrderListViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        // A new wrapper is created on every set, even for a null value, so the getter then yields
        // whatever Target holds.
        set => _parentViewModel = new WeakReferenceEx<TransferOrderListViewModel>(value);
    }

    /// <summary>
    /// SetSelection runs first so that CheckSelectAll already sees this row's new value.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.CheckSelectAll(); } }
    /// <summary>
    /// Routes interface callers through the public setter, so they also trigger the parent's
    /// select-all check.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => _selected; set => Selected = value; }

    public long? Id
    {
        get => Model.Id;
        // Unlike the other Model-backed members, Id can be set, and it goes through SetProperty
        // with Model and its Id member.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public string Number => Model.Number;

    /// <summary>
    /// Each read builds a new list, wrapping every request number string in a NameDto as its Name.
    /// </summary>
    public IList<NameDto> RequestNumbers => Model.RequestNumbers.Select(x => new NameDto {Name = x}).ToList();
    public IList<long>? RequestIds => Model.RequestIds;

    public TransferOrderStatus Status => Model.Status;

    public TransferOrderSubStatus SubStatus => Model.SubStatus;

    public TransferRequestType TransferRequestType => Model.TransferRequestType;

    public TransferOrderReceiveStatus ReceiveStatus => Model.ReceiveStatus;

    public NegativeInventorySubStatus NegativeInventorySubStatus => Model.NegativeInventorySubStatus;

    public DateTime RequestDate => Model.RequestDate;

    public decimal Total => Model.Total;

    public string? WarehouseFrom => Model.WarehouseFrom;

    public string? WarehouseTo => Model.WarehouseTo;

    /// <summary>
    /// FromStock and ToStock are not taken from Model. They stay null until something assigns them,
    /// and each assignment raises a change.
    /// </summary>
    public decimal? FromStock
    {
        get => _fromStock;
        set => SetProperty(() => FromStock, ref _fromStock, value);
    }

    public decimal? ToStock
    {
        get => _toStock;
        set => SetProperty(() => ToStock, ref _toStock, value);
    }
    public IList<NameDto> SourceOrders => Model.SourceOrders;
    public string? ItemName => Model.ItemName;
    public long? ItemId => Model.ItemId;
    public long? UnitOfMeasureId => Model.UnitOfMeasureId;
    public UnitOfMeasureDto? UnitOfMeasure => Model.UnitOfMeasure;
    public string? Description => Model.Description;
    public string RefNumber => Model.RefNumber;
    public IList<NameDto> Vendors => Model.Vendors;
    public IList<NameDto> Customers => Model.Customers;
    public string? CreatedBy => Model.CreatedBy;
    public PickedStatus? PickedStatus => Model?.PickedStatus;
    public string? PalletNumber => Model?.PalletNumber;

    public IList<NameDto>? SaleOrders => Model?.SaleOrders;
    public long? WorkOrderId => Model?.WorkOrderId;
    public string? WorkOrderNumber => Model?.WorkOrderNumber;

    /// <summary>
    /// Sets Selected and raises its change without telling the list.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
