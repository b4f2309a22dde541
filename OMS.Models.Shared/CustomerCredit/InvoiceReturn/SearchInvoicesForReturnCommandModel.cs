/*
 * Search input for return invoices, scoped by an optional credit or customer and a text term.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class SearchInvoicesForReturnCommandModel
{
    public long? CustomerCreditId { get; set; }
    public long? CustomerId { get; set; }
    public string SearchTerm { get; set; }
}
