/*
 * Per-bill-line summary of sales: item name and description, customer and sale order counts, total
 * quantity sold from the bill, and TotalCount.
 */
namespace OMS.Models.Shared.Bill.RelatedDocuments;

public class BillInventorySourcedCustomerSaleItemGroupDto
{
    public long BillItemId { get; set; }
    public long ItemId { get; set; }
    public string? ItemName { get; set; }
    public string? ItemDescription { get; set; }
    public long CustomerCount { get; set; }
    public long SaleOrderCount { get; set; }
    public decimal TotalQuantitySoldFromThisBill { get; set; }
    public long TotalCount { get; set; }
}
