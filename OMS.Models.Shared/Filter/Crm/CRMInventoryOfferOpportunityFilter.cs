/*
 * Adds a single non-nullable CustomerId to BaseFilter for inventory offer opportunity queries.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class CRMInventoryOfferOpportunityFilter : BaseFilter
{
    public long CustomerId { get; set; }
}
