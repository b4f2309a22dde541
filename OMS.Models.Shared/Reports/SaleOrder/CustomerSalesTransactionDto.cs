/*
 * Pairs one customer identifier with one item identifier, both required.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class CustomerSalesTransactionDto
{
    public long CustomerId { get; set; }

    public long ItemId { get; set; }
}
