/*
 * An assignee's id and name with the number of tasks they hold.
 */
namespace OMS.Models.Shared.Workspace.Lead;

public class LeadTaskAssigneeDto
{
    public long Id { get; set; }
    public string Name { get; set; }

    public int TaskCount { get; set; }
}
