/*
 * Replenishment report built on a location movement filter, with an optional per-item grouping.
 */
using OMS.Models.Shared.Filter.LocationMovement;

namespace OMS.Models.Shared.Item.Filters;

public class ReplenishmentReportFilter : ReportFilter<LocationMovementFilter>
{
    public bool GroupByItem { get; set; }
}
