/*
 * Wraps a list of sales points that stays null until it is set.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceSalesModel
{
    public IList<DashboardECommerceSalesItemsModel> Items { get; set; }
}
