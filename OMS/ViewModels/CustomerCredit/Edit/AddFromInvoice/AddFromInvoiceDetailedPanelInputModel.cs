/*
 * Holds the optional credit id, customer id and starting search term that open the
 * add-from-invoice detailed panel.
 */
namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice;

public class AddFromInvoiceDetailedPanelInputModel
{
    public long? CustomerCreditId { get; set; }
    public long? CustomerId { get; set; }
    public string? InitialSearchTerm { get; set; }
}
