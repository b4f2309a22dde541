/*
 * Pairs an optional id with an optional shipping-cost amount; either may be null.
 */
namespace OMS.Models.Shared.Invoice;

public class InvoiceShippingCostDto
{
    public long? Id { get; set; }
    public decimal? Amount { get; set; }
}
