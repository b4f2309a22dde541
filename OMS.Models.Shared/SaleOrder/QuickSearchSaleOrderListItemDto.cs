/*
 * A row in quick-search results for sale orders, with status, customer, dates, warehouse and a
 * partly-in-transit flag. The order date is virtual, so a subclass can override it.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.SaleOrder
{
    public class QuickSearchSaleOrderListItemDto : NumberDto
    {
        public SaleOrderStatus SaleOrderStatus { get; set; }
        public string CustomerName { get; set; }
        public virtual DateTime? SalesOrderDate { get; set; }
        public DateTime? ShipmentDate { get; set; }
        public string WarehouseName { get; set; }
        public bool IsPartiallyInTransit { get; set; }
    }
}
