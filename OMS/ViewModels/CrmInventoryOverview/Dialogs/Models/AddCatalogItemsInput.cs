/*
 * Dialog input carrying an optional list of item ids to exclude.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class AddCatalogItemsInput
{
    public IList<long>? ExcludeItemIds { get; set; }
}
