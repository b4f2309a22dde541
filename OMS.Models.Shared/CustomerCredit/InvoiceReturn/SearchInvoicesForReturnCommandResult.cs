/*
 * The matching invoices, or an error reason.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class SearchInvoicesForReturnCommandResult
{
    public string ErrorReason { get; set; }
    /// <summary>
    /// Starts empty, so a result with only an ErrorReason still has a usable list.
    /// </summary>
    public IList<InvoiceReturnCandidateDto> Invoices { get; set; } = new List<InvoiceReturnCandidateDto>();
}
