/*
 * Dialog input for confirming a catalog action: title, headline, message, confirm-button text and
 * a destructive flag.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class ConfirmCatalogActionInput
{
    public string? Title { get; set; }
    public string? Headline { get; set; }
    public string? Message { get; set; }
    public string? ConfirmText { get; set; }
    public bool Destructive { get; set; }
}
