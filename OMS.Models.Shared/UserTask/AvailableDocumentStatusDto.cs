/*
 * One document status for an entity type, with its display name, colour and the number of tasks at
 * that status.
 */
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask;

public class AvailableDocumentStatusDto
{
    public UserTaskEntityType EntityType { get; set; }
    public long StatusId { get; set; }
    public int TaskCount { get; set; }
    public string StatusName { get; set; }
    public string StatusColor { get; set; }
}
