/*
 * One sales point: a whole-number quantity and an amount for an optional date.
 */
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceSalesItemsModel
{
    public long Qty { get; set; }
    public decimal Amount { get; set; }
    public DateTime? Date { get; set; }
}
