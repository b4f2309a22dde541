/*
 * Editable shape of a user task. It covers identity, text, assignee, due date and status, the
 * attached entity and its lines, and due-offset parts. It also holds the checklist, the tag, rule,
 * action and result key it may come from, form template field values and followers.
 */
using OMS.Models.Shared.Enums.UserTask;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class UserTaskDto
{
    /// <summary>
    /// Only Checklist and FollowerUserIds start as empty lists; LineEntityIds and FieldValues stay
    /// null until set.
    /// </summary>
    public UserTaskDto()
    {
        Checklist = new List<TaskCheckListItem>();
        FollowerUserIds = new List<long>();
    }

    public long? Id { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public long? AssignedToId { get; set; }

    public long CreatedById { get; set; }

    public DateTime? DueDate { get; set; }

    public bool IsOverdue { get; set; }

    public UserTaskStatus Status { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public long? TaskItemId { get; set; }

    public Guid? EntityUid { get; set; }

    public long? TypeId { get; set; }

    public string TaskItemName { get; set; }

    public IList<long> LineEntityIds { get; set; }

    public long? CustomerId { get; set; }

    public int? Flow { get; set; }

    /// <summary>
    /// DaysDue, HoursDue and MinutesDue are three separate nullable parts; nothing here combines
    /// them into one span.
    /// </summary>
    public int? DaysDue { get; set; }

    public int? HoursDue { get; set; }

    public int? MinutesDue { get; set; }

    public long? ProjectStatusId { get; set; }

    public IList<TaskCheckListItem> Checklist { get; set; }

    public long? CreatedByDocumentTagId { get; set; }

    public long? BasedOnTaskId { get; set; }

    public long? SourceLabelId { get; set; }

    public Guid? SourceRuleId { get; set; }

    public Guid? SourceActionId { get; set; }

    public string SourceResultKey { get; set; }

    public long? TaskLabelId { get; set; }

    public Guid? UserTaskFormTemplateId { get; set; }

    public int FormTemplateVersion { get; set; }

    public IList<TemplateFieldValueDto> FieldValues { get; set; }

    public IList<long> FollowerUserIds { get; set; }

    /// <summary>
    /// Returns Name as it is, which may be null.
    /// </summary>
    public override string ToString() => Name;
}
