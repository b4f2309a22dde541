/*
 * Names an invoice whose returnable lines to load, for an optional credit or customer.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class LoadReturnableInvoiceItemsCommandModel
{
    public long? CustomerCreditId { get; set; }
    public long? CustomerId { get; set; }
    public long InvoiceId { get; set; }
}
