/*
 * Wraps one TransferOrderListDto as a selectable row of the point-of-sale transfer list. Its
 * properties read from and write to the model, and a change of selection made through Selected is
 * reported to the owning list.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using System.Collections.Generic;
using System.Linq;

namespace OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.TransferOrders;

public class PointOfSaleLoadOpenOrdersListItemViewModel : NotificationObject<TransferOrderListDto>, IBaseListItemModel, IIdModel, ISelectableItemViewModel
{
    private bool _selected;
    /// <summary>
    /// Held weakly and read through Target, so ParentViewModel is null until set.
    /// </summary>
    private WeakReferenceEx<PointOfSaleLoadOpenTransferOrdersListViewModel> _parentViewModel;

    public long? Id
    {
        // Writes go straight to the wrapped model.
        get => Model.Id;
        set => Model.Id = value;
    }

    public PointOfSaleLoadOpenTransferOrdersListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleLoadOpenTransferOrdersListViewModel>(value);
    }

    /// <summary>
    /// The setter stores the flag through SetSelection and then calls SelectionChanged on the
    /// parent, if one is still set.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

    public string OrderNumber => Model.Number;

    public string WarehouseNameFrom => Model.WarehouseFrom;

    public string WarehouseNameTo => Model.WarehouseTo;

    /// <summary>
    /// A partially in-transit order shows PartiallyInTransit whatever status the model holds;
    /// otherwise the model's status is shown.
    /// </summary>
    public TransferOrderStatus ToStatus => IsPartiallyInTransit ? TransferOrderStatus.PartiallyInTransit : Model.Status;

    public TransferOrderReceiveStatus ReceiveStatus => Model.ReceiveStatus;

    public decimal TotalQty => Model.Total;

    public bool IsPartiallyInTransit => Model.IsPartiallyInTransit;

    public IList<NameDto> Customers => Model.Customers;

    /// <summary>
    /// Keeps only the source orders that are sale orders. It builds a new list on each read and
    /// returns null when the model has none.
    /// </summary>
    public IList<NameDto> SourceOrders => Model.SourceOrders?.Where(x => x.BusinessObjectType == BusinessObjectType.SaleOrder).ToList();

    public long RowsCount => Model.RowsCount;

    /// <summary>
    /// Sets the flag and raises the change notice without telling the list.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }
}
