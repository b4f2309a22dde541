/*
 * Result of saving a task. It returns the id, an optional sale order id, change and overdue flags,
 * the next task id, notifications and any validation error. Several members hold before/after
 * status and assignee values plus completion and newly-tagged entity data, marked JsonIgnore.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Workspace.Reminder;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class SaveUserTaskResultModel
{
    public long UserTaskId { get; set; }

    public long? SaleOrderId { get; set; }

    public bool DueDateChanged { get; set; }

    public bool StatusChanged { get; set; }

    public bool IsOverdue { get; set; }

    /// <summary>
    /// Newtonsoft's JsonIgnore leaves this out of serialized output and does not bind it from JSON;
    /// the same holds for every JsonIgnore member below.
    /// </summary>
    [JsonIgnore]
    public bool IsNew { get; set; }

    [JsonIgnore]
    public UserTaskStatus OriginStatus { get; set; }

    [JsonIgnore]
    public UserTaskStatus NewStatus { get; set; }

    [JsonIgnore]
    public long? OriginAssignedToId { get; set; }

    [JsonIgnore]
    public long? NewAssignedToId { get; set; }

    [JsonIgnore]
    public bool MovedToCompleted { get; set; }

    [JsonIgnore]
    public long? CompletedTaskProjectId { get; set; }

    [JsonIgnore]
    public int? CompletedTaskFlow { get; set; }

    [JsonIgnore]
    public string CompletedTaskName { get; set; }

    public long? NextTaskId { get; set; }

    public List<ReminderNotificationInfo> Notifications { get; set; }

    public string ValidationError { get; set; }

    /// <summary>
    /// The fully qualified System.Nullable&lt;BusinessObjectType&gt; is the same type as
    /// BusinessObjectType?.
    /// </summary>
    [JsonIgnore]
    public System.Nullable<OMS.Shared.Common.Enums.BusinessObjectType> NewlyAssignedTagEntityType { get; set; }

    [JsonIgnore]
    public long? NewlyAssignedTagEntityId { get; set; }

    [JsonIgnore]
    public long? NewlyAssignedDocumentTagId { get; set; }

    /// <summary>
    /// Starts Notifications as an empty list, so a fresh result has no null list unless something
    /// reassigns it.
    /// </summary>
    public SaveUserTaskResultModel()
    {
        Notifications = new List<ReminderNotificationInfo>();
    }
}
