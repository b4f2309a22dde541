/*
 * Input for a new offer catalog: a name, an optional brand, notes and its first lines.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Crm.OfferCatalog;

public class CreateOfferCatalogModel
{
    public string Name { get; set; }
    public long? BrandId { get; set; }
    public string Notes { get; set; }
    /// <summary>
    /// A single string, not a list; how it encodes several ids is left to the code that reads it.
    /// </summary>
    public string SelectedIncomingPoIds { get; set; }
    public IList<CreateOfferCatalogLineModel> Lines { get; set; }
}
