/*
 * The returnable lines, or an error reason.
 */
namespace OMS.Models.Shared.CustomerCredit.InvoiceReturn;

public class LoadReturnableInvoiceItemsCommandResult
{
    public string ErrorReason { get; set; }
    /// <summary>
    /// Starts empty, so a failed load still gives an empty list.
    /// </summary>
    public IList<ReturnableInvoiceItemDto> Items { get; set; } = new List<ReturnableInvoiceItemDto>();
}
