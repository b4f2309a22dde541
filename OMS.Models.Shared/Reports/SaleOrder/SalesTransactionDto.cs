/*
 * Pairs one order identifier with one item identifier, both required.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class SalesTransactionDto
{
    public long OrderId { get; set; }

    public long ItemId { get; set; }
}
