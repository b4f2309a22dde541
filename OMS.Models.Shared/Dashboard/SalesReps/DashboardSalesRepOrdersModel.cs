/*
 * Wraps the day-of-week order rows with a total count and amount, which are set here rather than
 * computed.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.SalesReps;

public class DashboardSalesRepOrdersModel
{
    public IList<DashboardSalesRepOrdersItemModel> Items { get; set; }
    public int TotalOrdersCount { get; set; }
    public decimal TotalOrdersAmount { get; set; }
}
