/*
 * Holds one sales line's shipping facts by customer, order and item: order, scheduled and actual
 * ship dates, quantity, delay and stock flags, and allocation days.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class CustomerSalesShippingTransactionDto
{
    public long? CustomerId { get; set; }

    public long? OrderId { get; set; }

    public long ItemId { get; set; }

    public DateTime? OrderDate { get; set; }

    public DateTime? ScheduleShipDate { get; set; }

    public DateTime? DateOfShipping { get; set; }

    public decimal? Qty { get; set; }

    public bool Delayed { get; set; }

    public int? DaysToAllocate { get; set; }

    public bool StockAvailable { get; set; }
}
