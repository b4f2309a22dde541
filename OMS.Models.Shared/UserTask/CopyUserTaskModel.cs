/*
 * Copy request: an optional source task id and three flags choosing whether notes, checklist and
 * attachments come along.
 */
namespace OMS.Models.Shared.UserTask;

public class CopyUserTaskModel
{
    public long? Id { get; set; }

    public bool IncludeNotes { get; set; }

    public bool IncludeChecklist { get; set; }

    public bool IncludeAttachments { get; set; }
}
