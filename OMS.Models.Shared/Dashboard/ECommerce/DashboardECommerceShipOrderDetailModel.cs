/*
 * One ship order row: ship and sale order numbers, an optional sale order id, both statuses, and
 * the actual ship and sale order dates.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceShipOrderDetailModel : BaseDto
{
    public string ShipOrderNumber { get; set; }
    public string SaleOrderNumber { get; set; }
    public long? SaleOrderId { get; set; }
    public ShipOrderStatus ShipOrderStatus { get; set; }
    public SaleOrderStatus SaleOrderStatus { get; set; }
    /// <summary>
    /// Both date properties are virtual, so a derived class may override them.
    /// </summary>
    public virtual DateTime? ActualShipDate { get; set; }
    public virtual DateTime? SalesOrderDate { get; set; }
}
