/*
 * Request to complete one task with notes and the next tags to move to. NextTags starts as an
 * empty list rather than null.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class CompleteUserTaskWithTransitionModel
{
    public long UserTaskId { get; set; }

    public string Notes { get; set; }

    public IList<NextTagSelectionModel> NextTags { get; set; } = new List<NextTagSelectionModel>();
}
