/*
 * Holds one order count for an optional date and status, split by the IsLtl flag.
 */
using OMS.Shared.Common.Enums.SaleOrder;
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceOrdersModel
{
    public DateTime? Date { get; set; }
    public int Count { get; set; }
    public SaleOrderStatus? Status { get; set; }
    public bool IsLtl { get; set; }
}
