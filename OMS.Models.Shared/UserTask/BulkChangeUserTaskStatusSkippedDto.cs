/*
 * One skipped task in a bulk status change, with its id, name and reason text.
 */
namespace OMS.Models.Shared.UserTask;

public class BulkChangeUserTaskStatusSkippedDto
{
    public long Id { get; set; }

    public string TaskName { get; set; }

    public string Reason { get; set; }
}
