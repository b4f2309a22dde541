/*
 * Input for completing a user task: the task, its original tag, document details and candidate
 * tags.
 */
using OMS.Models.Shared.Dictionaries.DocumentTag;
using System.Collections.Generic;

namespace OMS.Domain.Models.UserTask;

public class CompleteTaskTransitionInputModel
{
    public long UserTaskId { get; set; }

    public string TaskName { get; set; }

    public string OriginalTagName { get; set; }

    public bool RequiredNext { get; set; }

    public string DocumentNumber { get; set; }

    public string DocumentStatusName { get; set; }

    public decimal? DocumentTotal { get; set; }

    /// <summary>
    /// Starts as an empty list, so it is never null unless a caller assigns null.
    /// </summary>
    public IList<DocumentTagDto> CandidateTags { get; set; } = new List<DocumentTagDto>();
}
