namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Result of the open follow-up query, split into the dashboard buckets.
/// </summary>
public class FollowUpDueResponseDto
{
    /// <summary>All matching parents.</summary>
    public IList<FollowUpDueItemDto> Items { get; set; }

    /// <summary>Overdue count for the dashboard banner.</summary>
    public int OverdueCount { get; set; }

    /// <summary>Due-today count for the dashboard banner.</summary>
    public int DueTodayCount { get; set; }

    /// <summary>Upcoming-window count for the dashboard banner.</summary>
    public int UpcomingCount { get; set; }

    /// <summary>Total matching parents.</summary>
    public int TotalCount { get; set; }

    /// <summary>
    /// Items is not initialised here and stays null until assigned, unlike the list defaults on the
    /// other DTOs.
    /// </summary>
    public FollowUpDueResponseDto()
    {
    }
}
