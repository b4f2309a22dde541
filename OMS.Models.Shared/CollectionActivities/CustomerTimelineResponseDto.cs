namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Activity Timeline (read-only, computed) — the whole
/// life of one account in one date-ordered stream.
/// </summary>
public class CustomerTimelineResponseDto
{
    /// <summary>
    /// Entries in account-history order.
    /// </summary>
    public IList<CustomerTimelineEntryDto> Entries { get; set; } = new List<CustomerTimelineEntryDto>();

    /// <summary>
    /// Total number of entries.
    /// </summary>
    public int TotalCount { get; set; }

    /// <summary>Number of done entries.</summary>
    public int DoneCount { get; set; }

    /// <summary>Number of upcoming entries.</summary>
    public int UpcomingCount { get; set; }

    /// <summary>Number of late entries.</summary>
    public int LateCount { get; set; }
}
