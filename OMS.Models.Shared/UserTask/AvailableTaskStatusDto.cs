/*
 * A task status code paired with the number of tasks that have it.
 */
namespace OMS.Models.Shared.UserTask;

public class AvailableTaskStatusDto
{
    public int Status { get; set; }
    public int TaskCount { get; set; }
}
