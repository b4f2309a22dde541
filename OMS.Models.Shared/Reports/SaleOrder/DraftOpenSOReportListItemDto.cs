/*
 * Holds one report row with date, amount, discount, total, payments and open balance, plus
 * customer and warehouse ids with names; discount, payments and both ids can be null.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.SaleOrder;

public class DraftOpenSOReportListItemDto : NumberDto
{
    public DateTime? Date { get; set; }

    public decimal Amount { get; set; }

    public decimal? DiscountAmount { get; set; }

    public decimal TotalAmount { get; set; }

    public decimal? Payments { get; set; }

    public decimal OpenBalance { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerName { get; set; }

    public long? WarehouseId { get; set; }

    public string WarehouseName { get; set; }
}
