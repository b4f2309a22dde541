/*
 * Links a task to its task item and to the document tag that created it.
 */
namespace OMS.Models.Shared.UserTask;

public class TagCreatedTaskRow
{
    public long Id { get; set; }

    public long TaskItemId { get; set; }

    public long CreatedByDocumentTagId { get; set; }
}
