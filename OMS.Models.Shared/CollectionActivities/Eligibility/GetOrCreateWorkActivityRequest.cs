using OMS.Shared.Common.Enums.CollectionActivities;

namespace OMS.Models.Shared.CollectionActivities.Eligibility;

/// <summary>
/// Request to the shared eligibility pipeline: classify one customer and, when work is due, create-or-top-up the routed activity.
/// </summary>
public class GetOrCreateWorkActivityRequest
{
    /// <summary>
    /// Customer to classify.
    /// </summary>
    public long CustomerId { get; set; }
    public WorkEligibilityRoute Route { get; set; }
    /// <summary>
    /// Optional work date; ForceArInbox replaces it with today.
    /// </summary>
    public DateTime? WorkDate { get; set; }

    /// <summary>Pin the work date to the AR inbox (today) instead of the caller-supplied WorkDate.</summary>
    public bool ForceArInbox { get; set; }
}
