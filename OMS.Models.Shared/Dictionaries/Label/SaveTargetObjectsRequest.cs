/*
 * Request and result for saving labels on business objects: which labels create tasks, per-label
 * task overrides, and the counts of created tasks by type name.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class SaveTargetObjectsRequest
{
    public IList<TargetLabelObjectDto> TargetObjects { get; set; }
    public IList<long> CreateTaskLabelIds { get; set; }

    public IList<LabelTaskConfigOverrideDto> PerLabelTaskConfigOverrides { get; set; }
}

public class SaveTargetObjectsResult
{
    public IList<TargetLabelObjectDto> TargetObjects { get; set; }
    
    public IList<TaskCountByTypeDto> CreatedTaskCounts { get; set; }
}

public class TaskCountByTypeDto
{
    public string TypeName { get; set; }
    public int Count { get; set; }
}
