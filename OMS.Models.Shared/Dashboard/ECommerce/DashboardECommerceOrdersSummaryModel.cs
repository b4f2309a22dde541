/*
 * Summarizes orders under a date range label. Each bucket holds a pair of ints in Item1 and Item2,
 * and the class does not fix what either one means.
 */
using System;

namespace OMS.Models.Shared.Dashboard.ECommerce;

public class DashboardECommerceOrdersSummaryModel
{
    public string DateRange { get; set; }
    public Tuple<int, int> AllOrders { get; set; }
    public Tuple<int, int> NoStock { get; set; }
    public Tuple<int, int> ReadyToShip { get; set; }
    public Tuple<int, int> Shipped { get; set; }
    public Tuple<int, int> Canceled { get; set; }
}
