/*
 * Adds a list of new lines to the catalog whose id comes from the base class.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Crm.OfferCatalog;

public class AddOfferCatalogLinesModel : OfferCatalogMutationModelBase
{
    public IList<CreateOfferCatalogLineModel> Lines { get; set; }
}
