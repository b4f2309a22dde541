/*
 * Result of the create-catalog dialog: new catalog id, name, brand id and notes, each nullable.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class CreateOfferCatalogResult
{
    public long? NewCatalogId { get; set; }
    public string? CatalogName { get; set; }
    public long? BrandId { get; set; }
    public string? Notes { get; set; }
}
