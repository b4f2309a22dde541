/*
 * One task in a history list: id, name, status, optional completion date, assignee and the
 * document tag that created it.
 */
using OMS.Models.Shared.Enums.UserTask;
using System;

namespace OMS.Models.Shared.UserTask;

public class UserTaskHistoryItemDto
{
    public long Id { get; set; }

    public string Name { get; set; }

    public UserTaskStatus Status { get; set; }

    public DateTime? CompletedDate { get; set; }

    public long? AssignedToId { get; set; }

    public long? CreatedByDocumentTagId { get; set; }
}
