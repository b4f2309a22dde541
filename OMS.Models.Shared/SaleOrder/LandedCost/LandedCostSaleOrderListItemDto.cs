/*
 * A list row for sale orders offered for landed cost allocation. It holds the order date, customer
 * name, status and the amount still available to allocate.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.SaleOrder;
using System;

namespace OMS.Models.Shared.SaleOrder.LandedCost
{
    public class LandedCostSaleOrderListItemDto : NumberDto
    {
        public DateTime SalesOrderDate { get; set; }
        public string CustomerName { get; set; }
        public SaleOrderStatus Status { get; set; }
        public decimal AvailableToAllocateLandedCostAmount { get; set; }
    }
}
