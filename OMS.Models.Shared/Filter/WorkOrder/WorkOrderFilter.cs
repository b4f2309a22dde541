/*
 * Paging filter for work orders by number, statuses, order number, item, template and ids, with a
 * landed-cost exclusion flag.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Workspace;

namespace OMS.Models.Shared.Filter.WorkOrder;

public class WorkOrderFilter : BaseFilter
{
    public string Number { get; set; }
    /// <summary>
    /// Statuses are raw ints rather than an enum type.
    /// </summary>
    public IList<int> Statuses { get; set; }
    public string OrderNumber { get; set; }
    public long? ItemId { get; set; }
    public long? TemplateId { get; set; }
    public bool ExcludeNotLandedCostItems { get; set; }
    public IList<long> Ids { get; set; }
}
