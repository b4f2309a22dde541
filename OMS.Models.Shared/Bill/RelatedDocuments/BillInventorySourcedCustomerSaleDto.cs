/*
 * One sale order row with its customer; each row also carries CustomerCount and TotalCount.
 */
namespace OMS.Models.Shared.Bill.RelatedDocuments;

public class BillInventorySourcedCustomerSaleDto
{
    public long SaleOrderId { get; set; }
    public string? SaleOrderNumber { get; set; }
    public DateTime? SaleOrderDate { get; set; }
    public long? CustomerId { get; set; }
    public string? CustomerName { get; set; }
    public long CustomerCount { get; set; }
    public long TotalCount { get; set; }
}
