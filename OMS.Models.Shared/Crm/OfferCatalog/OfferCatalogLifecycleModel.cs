/*
 * Names a single catalog by id for a status-changing action.
 */
namespace OMS.Models.Shared.Crm.OfferCatalog;

public class OfferCatalogLifecycleModel
{
    public long Id { get; set; }
}
