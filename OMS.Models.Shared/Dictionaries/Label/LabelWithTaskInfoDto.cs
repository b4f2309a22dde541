/*
 * Label id, name and colour with its task type name and default task values.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Label;

public class LabelWithTaskInfoDto
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Color { get; set; }

    /// <summary>
    /// Nullable, so a label can carry no task mode at all.
    /// </summary>
    public CreateTaskMode? CreateTaskMode { get; set; }
    public string TaskTypeName { get; set; }
    public string DefaultTaskName { get; set; }
    public string DefaultDescription { get; set; }
    public long? DefaultAssigneeUserId { get; set; }
    public int? DefaultDueDateDaysAhead { get; set; }
}
