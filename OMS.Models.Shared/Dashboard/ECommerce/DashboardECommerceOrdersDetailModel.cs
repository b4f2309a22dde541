/*
 * One e-commerce order row that links an optional sale order and an optional ship order, each with
 * its own id, number and status, plus dates and an optional total.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceOrdersDetailModel : BaseDto
{
    public long? SaleOrderId { get; set; }
    public string SaleOrderNumber { get; set; }
    public DateTime? ShipmentDate { get; set; }
    public DateTime? SalesOrderDate { get; set; }
    /// <summary>
    /// Both status fields are non-nullable enums, so a row with no ship order still carries that
    /// enum's default value.
    /// </summary>
    public SaleOrderStatus SaleOrderStatus { get; set; }
    public decimal? Total { get; set; }
    public long? ShipOrderId { get; set; }
    public string ShipOrderNumber { get; set; }
    public ShipOrderStatus ShipOrderStatus { get; set; }
}
