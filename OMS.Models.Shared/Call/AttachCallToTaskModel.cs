/*
 * Request to attach a call to a task, either an existing one by UserTaskId or a new one by
 * NewTaskName (both nullable), with notes, a label and an optional document given by type, id or
 * uid.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Call;

public class AttachCallToTaskModel
{
    public long CallId { get; set; }
    public long? UserTaskId { get; set; }
    public string? NewTaskName { get; set; }
    public string? Notes { get; set; }
    public string? NotesBodyHtml { get; set; }
    public long? TaskLabelId { get; set; }
    public int? DocumentEntityType { get; set; }
    public long? DocumentEntityId { get; set; }
    public Guid? DocumentEntityUid { get; set; }
}
