namespace OMS.Models.Shared.Bill.RelatedDocuments;

/// <summary>
/// One sale order's use of a bill line's stock.
/// </summary>
public class BillInventorySourcedCustomerSaleItemRowDto
{
    public long BillItemId { get; set; }
    public long? CustomerId { get; set; }
    public string? CustomerName { get; set; }
    public long SaleOrderId { get; set; }
    public string? SaleOrderNumber { get; set; }
    public DateTime? SaleOrderDate { get; set; }
    public decimal QuantitySoldFromThisBill { get; set; }

    /// <summary>
    /// Sale unit price normalized to "per piece" before averaging so that EA and MTR rows mix correctly.
    /// </summary>
    public decimal? AverageSalePricePerPiece { get; set; }

    /// <summary>
    /// Total row count for paging, repeated on each row.
    /// </summary>
    public long TotalCount { get; set; }
}
