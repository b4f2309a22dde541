/*
 * Number of tasks carrying one label, together with the label's name and color and its
 * DocTagSource.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.UserTask;

public class TaskLabelCountDto
{
    public long LabelId { get; set; }

    public string LabelName { get; set; }

    public string LabelColor { get; set; }

    public int TaskCount { get; set; }

    public DocTagSource Source { get; set; }
}
