/*
 * Criteria for CRM inventory opportunity customers. It holds brand, category, department and sales
 * rep id lists, item description text and an optional customer id. It also has four bool flags,
 * one per offer status: sent, responded, ordered and closed.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class CRMInventoryOpportunityCustomersFilter : BaseFilter
{
    public IList<long> BrandIds { get; set; }
    
    public IList<long> CategoryIds { get; set; }
    
    public IList<long> DepartmentIds { get; set; }

    public IList<long> SalesRepresentativeIds { get; set; }

    public string ItemDescription { get; set; }

    public bool OfferStatusSent { get; set; }

    public bool OfferStatusResponded { get; set; }

    public bool OfferStatusOrdered { get; set; }

    public bool OfferStatusClosed { get; set; }

    public long? CustomerId { get; set; }
}
