using OMS.Shared.Common.Enums.CollectionActivities;

namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// One open follow-up parent offered for dashboard surfacing.
/// </summary>
public class FollowUpDueItemDto
{
    /// <summary>Activity id.</summary>
    public Guid ActivityId { get; set; }

    /// <summary>User-facing activity number.</summary>
    public string ActivityNumber { get; set; }

    /// <summary>Customer id.</summary>
    public long CustomerId { get; set; }

    /// <summary>Customer name.</summary>
    public string? CustomerName { get; set; }

    /// <summary>The activity's due date.</summary>
    public DateTime ActivityDueDate { get; set; }

    /// <summary>Stored follow-up reason.</summary>
    public string? Reason { get; set; }

    /// <summary>User who created the parent.</summary>
    public long? CreatedByUserId { get; set; }

    /// <summary>Create-user name.</summary>
    public string? CreatedByUserName { get; set; }

    /// <summary>When the parent was created.</summary>
    public DateTime CreatedOn { get; set; }

    /// <summary>Stored invoice count.</summary>
    public int InvoiceCount { get; set; }

    /// <summary>Parent activity type.</summary>
    public CollectionActivityType ActivityType { get; set; }

    /// <summary>True when the due date is before today.</summary>
    public bool IsOverdue { get; set; }
}
