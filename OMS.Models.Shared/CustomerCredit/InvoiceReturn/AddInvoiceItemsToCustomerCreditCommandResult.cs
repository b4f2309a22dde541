/*
 * The lines to add, or an error reason.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class AddInvoiceItemsToCustomerCreditCommandResult
{
    public string ErrorReason { get; set; }
    /// <summary>
    /// Starts empty, so callers can read or append without a null check.
    /// </summary>
    public IList<InvoiceReturnItemToAddDto> Items { get; set; } = new List<InvoiceReturnItemToAddDto>();
}
