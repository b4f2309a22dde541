/*
 * Result of duplicating a catalog: nullable new id, new name and notes.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class DuplicateOfferCatalogResult
{
    public long? NewCatalogId { get; set; }
    public string? NewName { get; set; }
    public string? Notes { get; set; }
}
