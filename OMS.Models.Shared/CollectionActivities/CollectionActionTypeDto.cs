/*
 * Settings for one kind of collection action: icon and colour, default assignee and SLA days, what
 * it requires, and its active flag and sort position.
 */
namespace OMS.Models.Shared.CollectionActivities;

public class CollectionActionTypeDto
{
    public long? Id { get; set; }

    public string Name { get; set; }

    public string Icon { get; set; }

    public string IconColor { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// The default assignee is held both as text and as a nullable user id, and the two are
    /// independent fields.
    /// </summary>
    public string DefaultAssignee { get; set; }

    public long? DefaultAssigneeUserId { get; set; }

    public int DefaultSlaDays { get; set; }

    public bool RequireNote { get; set; }

    public bool RequireAssignment { get; set; }

    public bool CustomerContactExpectation { get; set; }

    public bool IsActive { get; set; }

    public int SortOrder { get; set; }
}
