/*
 * Dialog input with a catalog name, item count, brand display text and headline.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class CatalogCreatedInput
{
    public string? CatalogName { get; set; }
    public int ItemCount { get; set; }
    public string? BrandDisplay { get; set; }
    public string? Headline { get; set; }
}
