/*
 * One day-of-week row with an order count and an amount.
 */
using System;

namespace OMS.Models.Shared.Dashboard.SalesReps;

public class DashboardSalesRepOrdersItemModel
{
    public DayOfWeek Day { get; set; }
    public int OrdersCount { get; set; }
    public decimal OrdersAmount { get; set; }
}
