namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Result of one overdue-follow-up surfacing run.
/// </summary>
public class RunFollowUpSurfacingResultDto
{
    /// <summary>Open follow-up parents whose due date is before today.</summary>
    public int OverdueFound { get; set; }

    /// <summary>Open follow-up parents due today.</summary>
    public int DueTodayFound { get; set; }

    /// <summary>Open follow-up parents due within the upcoming window.</summary>
    public int UpcomingFound { get; set; }

    /// <summary>Notifications queued for owners.</summary>
    public int Notified { get; set; }

    /// <summary>Outcome message for the caller.</summary>
    public string? Message { get; set; }
}
