/*
 * Input for duplicating an offer catalog: the source catalog id plus its current name, item count,
 * brand display and notes.
 */
namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class DuplicateOfferCatalogInput
{
    public long SourceCatalogId { get; set; }
    public string? OriginalName { get; set; }
    public int ItemCount { get; set; }
    public string? BrandDisplay { get; set; }
    public string? OriginalNotes { get; set; }
}
