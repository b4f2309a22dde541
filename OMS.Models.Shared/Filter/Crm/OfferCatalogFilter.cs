/*
 * Criteria for offer catalogs: name text, status and brand id lists, a flag to include archived
 * catalogs, and nullable creation date bounds.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class OfferCatalogFilter : BaseFilter
{
    public string Name { get; set; }
    
    public IList<long> StatusIds { get; set; }
    
    public bool IncludeArchived { get; set; }

    public IList<long> BrandIds { get; set; }

    public DateTime? CreateDateFrom { get; set; }

    public DateTime? CreateDateTo { get; set; }
}
