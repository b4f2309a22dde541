using System;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Keeps the time the current point-of-sale order was started.
/// </summary>
public class OrderTimeService
{
    public DateTime StartTime { get; private set; } = DateTime.Now;

    /// <summary>
    /// Starts the clock again for a new order.
    /// </summary>
    public void InitTime()
    {
        StartTime = DateTime.Now;
    }
}
