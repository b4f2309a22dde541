/*
 * Links one existing credit line to an invoice line, with a quantity.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class LinkInvoiceItemToCustomerCreditItemCommandModel
{
    public long CustomerCreditItemId { get; set; }
    public long InvoiceItemId { get; set; }
    public decimal Qty { get; set; }
}
