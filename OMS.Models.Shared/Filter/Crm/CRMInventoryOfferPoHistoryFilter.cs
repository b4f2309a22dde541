/*
 * Criteria for an inventory offer group's PO history: the group's Guid and a list of customer ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Crm;

public class CRMInventoryOfferPoHistoryFilter : BaseFilter
{
    public Guid InventoryOfferGroupId { get; set; }

    public IList<long> CustomerIds { get; set; }
}
