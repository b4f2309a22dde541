/*
 * Task settings stored for one label: assignee, name, description, days ahead for the due date,
 * creation and next-step modes, and follower user ids.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class LabelTaskConfigDto
{
    public long? Id { get; set; }
    public long LabelId { get; set; }
    public long? AssigneeUserId { get; set; }
    public string TaskName { get; set; }
    public string Description { get; set; }
    public int? DueDateDaysAhead { get; set; }

    public CreateTaskMode CreateTaskMode { get; set; }
    public NextStepMode NextStepMode { get; set; }
    /// <summary>
    /// Empty by default.
    /// </summary>
    public IList<long> FollowerUserIds { get; set; } = new List<long>();
}
