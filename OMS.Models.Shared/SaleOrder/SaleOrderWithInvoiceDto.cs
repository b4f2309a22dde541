/*
 * Pairs a sale order id with an invoice id; either may be null, so one can be present without the
 * other.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderWithInvoiceDto
{
    public long? SaleOrderId { get; set; }
    public long? InvoiceId { get; set; }
}
