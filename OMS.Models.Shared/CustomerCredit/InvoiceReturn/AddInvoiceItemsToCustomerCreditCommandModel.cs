/*
 * Input for adding chosen invoice lines to a credit. The credit and customer ids are optional; the
 * invoice id and a quantity per line are given.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class AddInvoiceItemsToCustomerCreditCommandModel
{
    public long? CustomerCreditId { get; set; }
    public long? CustomerId { get; set; }
    public long InvoiceId { get; set; }
    public IList<InvoiceItemReturnSelectionModel> Selections { get; set; }
}
