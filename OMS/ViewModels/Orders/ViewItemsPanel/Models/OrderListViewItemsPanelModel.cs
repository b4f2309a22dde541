/*
 * Input for an order list items panel. It holds the ids of the sale, transfer and ship orders, an
 * optional pick order id with its selected items, the adjustment and attention flags, the
 * ForceFillAllocateZeroQtyItemIds list and the next action.
 */
using System.Collections.Generic;
using OMS.Domain.Models.PickOrder;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.Orders.ViewItemsPanel.Models;

public class OrderListViewItemsPanelModel
{
    public IList<long> SaleOrderIds { get; set; }

    public IList<long> TransferOrderIds { get; set; }

    public IList<long> ShipOrderIds { get; set; }

    public long? PickOrderId { get; set; }

    public bool UseAdjustment { get; set; }

    public IList<long> ForceFillAllocateZeroQtyItemIds { get; set; }

    public ActionsManagerNextAction ActionsManagerNextAction { get; set; }

    public IList<PickOrderItemModel> SelectedPickOrderItems { get; set; }

    public bool IsAttention { get; set; }
}
