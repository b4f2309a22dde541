/*
 * Describes one sale order's reservation request: the order id, an optional pick order to relink,
 * three processing switches, and the item rows. The constructor starts the item rows as an empty
 * list.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.ReserveInfo;

public class ReserveSaleOrderModel
{
    public ReserveSaleOrderModel()
    {
        this.Items = new List<ReserveSaleOrderItemModel>();
    }

    public long SaleOrderId { get; set; }

    public long? PickOrderIdToRelink { get; set; }

    public bool AutoShipOrders { get; set; }

    public bool SkipProcessingCheck { get; set; }

    public bool DiscrepanciesRecordedByPicking { get; set; }

    public IList<ReserveSaleOrderItemModel> Items { get; set; }
}
