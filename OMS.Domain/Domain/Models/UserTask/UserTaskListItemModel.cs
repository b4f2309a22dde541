/*
 * List row for a user task: its description, creator, assignee, due date, status, overdue flag and
 * creation date, and the entity, item and line items it concerns.
 */
using System;
using OMS.Domain.Base;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Models;

namespace OMS.Domain.Models.UserTask;

public class UserTaskListItemModel : NameModel, IBaseListItemModel
{
    public string Description { get; set; }

    public long? AssignedUserId { get; set; }
    public string AssignedUserName { get; set; }

    public long CreatedById { get; set; }

    public string CreatedByName { get; set; }

    /// <summary>
    /// IsOverdue is a plain stored flag; nothing here derives it from DueDate or Status.
    /// </summary>
    public bool IsOverdue { get; set; }

    public DateTime? DueDate { get; set; }

    public UserTaskStatus Status { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public long TaskItemId { get; set; }

    public string TaskItemName { get; set; }
    public long[] LineItemsIds { get; set; }
	public DateTime CreateDate { get; set; }
}
