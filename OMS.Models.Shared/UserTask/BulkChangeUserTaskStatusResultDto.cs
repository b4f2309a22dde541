/*
 * Outcome of a bulk status change: ids that were changed, skipped tasks with reasons, and a count
 * of tasks already in that status.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class BulkChangeUserTaskStatusResultDto
{
    public IList<long> Applied { get; set; }

    public IList<BulkChangeUserTaskStatusSkippedDto> Skipped { get; set; }

    public int AlreadySetCount { get; set; }
}
