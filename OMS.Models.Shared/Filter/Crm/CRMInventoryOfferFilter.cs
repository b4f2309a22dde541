/*
 * Criteria for CRM inventory offers: brand, category, department and sales rep id lists, item
 * description text, and flags for in-stock items and incoming PO inclusion.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class CRMInventoryOfferFilter : BaseFilter
{
    public IList<long> BrandIds { get; set; }
    
    public IList<long> CategoryIds { get; set; }
    
    public IList<long> DepartmentIds { get; set; }

    public string ItemDescription { get; set; }
    
    public IList<long> SalesRepresentativeIds { get; set; }

    public bool OnlyInStock { get; set; }
    
    public bool IncludeIncomingPO { get; set; }
}
