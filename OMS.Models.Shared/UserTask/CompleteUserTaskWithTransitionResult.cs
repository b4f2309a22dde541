/*
 * Outcome of completing a task with a transition: ids of created tasks, whether a terminal move
 * fired, and any validation error.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class CompleteUserTaskWithTransitionResult
{
    public IList<long> CreatedTaskIds { get; set; } = new List<long>();

    public bool TerminalMoveFired { get; set; }

    public string ValidationError { get; set; }

    /// <summary>
    /// JsonIgnore keeps this list out of Newtonsoft output and input, so it never reaches a JSON
    /// client.
    /// </summary>
    [JsonIgnore]
    public IList<NewlyAssignedDocumentTag> NewlyAssignedDocumentTags { get; set; } = new List<NewlyAssignedDocumentTag>();
}
