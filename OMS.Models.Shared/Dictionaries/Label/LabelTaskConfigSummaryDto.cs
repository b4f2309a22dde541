/*
 * Cut-down label task settings: assignee, name, description, due-date days ahead and creation
 * mode, without id, next-step mode or followers.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class LabelTaskConfigSummaryDto
{
    public long LabelId { get; set; }
    public long? AssigneeUserId { get; set; }
    public string TaskName { get; set; }
    public string Description { get; set; }
    public int? DueDateDaysAhead { get; set; }

    public CreateTaskMode CreateTaskMode { get; set; }
}
