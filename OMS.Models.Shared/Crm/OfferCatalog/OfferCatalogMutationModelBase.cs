/*
 * The base for catalog mutation inputs, giving each one the target catalog id.
 */
namespace OMS.Models.Shared.Crm.OfferCatalog;

public abstract class OfferCatalogMutationModelBase
{
    public long OfferCatalogId { get; set; }
}
