/*
 * Names a source catalog to copy, with a new name and notes.
 */
namespace OMS.Models.Shared.Crm.OfferCatalog;

public class DuplicateOfferCatalogModel
{
    public long SourceCatalogId { get; set; }
    public string Name { get; set; }
    public string Notes { get; set; }
}
