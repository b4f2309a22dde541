/*
 * One chosen invoice line and the quantity to return from it.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class InvoiceItemReturnSelectionModel
{
    public long InvoiceItemId { get; set; }
    public decimal Qty { get; set; }
}
