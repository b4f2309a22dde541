using OMS.Models.Shared.CollectionActivities.Eligibility;

namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Result of retiring the legacy Park / Dispute Review workflows — how
/// many open activities were found, how many were stopped, and the ones
/// a stop attempt failed on.
/// </summary>
public class ParkDisputeRetirementMigrationResultDto
{
    /// <summary>How many open legacy workflow activities were found.</summary>
    public int CandidateCount { get; set; }

    /// <summary>How many of those were successfully stopped.</summary>
    public int RetiredCount { get; set; }

    /// <summary>
    /// Ids whose stop attempt failed; RetiredCount plus this list's count need not equal
    /// CandidateCount.
    /// </summary>
    public List<Guid> FailedActivityIds { get; set; } = new();

    /// <summary>Result of the recompute pass run after retirement, when run.</summary>
    public UnifiedWorkGeneratorResult? RecomputeResult { get; set; }
}
