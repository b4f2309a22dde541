/*
 * Aggregate totals for a user's activity period: how many actions and customers, the amount
 * collected, and counts for each kind of action.
 */
namespace OMS.Models.Shared.CollectionActivities;

public class ARUserActivitySummaryDto
{
    public int ActionCount { get; set; }

    public int CustomerCount { get; set; }

    /// <summary>
    /// Decimal, unlike the integer counts, because it holds a money amount.
    /// </summary>
    public decimal CollectedAmount { get; set; }

    public int CollectedCount { get; set; }

    public int CallCount { get; set; }

    public int EmailCount { get; set; }

    public int FollowUpCount { get; set; }
}
