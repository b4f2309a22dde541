/*
 * Adds an optional date range to the id filter, with either end left null when unset.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class IdDateRangeFilter : IdFilter
{
    public DateTime? FromDate { get; set; }
    public DateTime? ToDate { get; set; }
}
