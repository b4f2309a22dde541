/*
 * Pairs a sale order with an invoice by id and number, plus an optional invoice customer id.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderInvoiceModel
{
    public long SaleOrderId { get; set; }
    public string SONumber { get; set; }
    public long InvoiceId { get; set; }
    public string InvoiceNumber { get; set; }
    public long? InvoiceCustomerId { get; set; }
}
