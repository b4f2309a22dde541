/*
 * Splits open balance into four buckets: this activity, other activities, not yet due, and none.
 */
namespace OMS.Models.Shared.CollectionActivities;

public class CollectionActivityCoverageDto
{
    public decimal ThisOpen { get; set; }

    public decimal OtherOpen { get; set; }

    public decimal NotDueOpen { get; set; }

    public decimal NoneOpen { get; set; }
}
