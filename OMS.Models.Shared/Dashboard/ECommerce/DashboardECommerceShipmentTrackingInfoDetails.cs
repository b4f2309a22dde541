/*
 * One tracked package row on BaseDto: tracking, ship and sale order numbers, an optional sale
 * order id, the sale order and shipping dates, and the delivery status.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.ShipOrders;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceShipmentTrackingInfoDetails : BaseDto
{
    public string TrackingNumber { get; set; }
    public string ShipOrderNumber { get; set; }
    public string SaleOrderNumber { get; set; }
    public long? SaleOrderId { get; set; }
    public virtual DateTime? SalesOrderDate { get; set; }
    public virtual DateTime? DateOfShipping { get; set; }
    public ShipOrderItemPackageDeliveryStatus DeliveryStatus { get; set; }
}
