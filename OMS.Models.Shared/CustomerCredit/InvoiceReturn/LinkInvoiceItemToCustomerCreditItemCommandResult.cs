/*
 * The updated line, or an error reason.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class LinkInvoiceItemToCustomerCreditItemCommandResult
{
    public string ErrorReason { get; set; }
    public InvoiceReturnItemToAddDto UpdatedItem { get; set; }
}
