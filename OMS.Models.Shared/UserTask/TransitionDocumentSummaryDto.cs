/*
 * Short description of the document behind a transition: entity type, kind label and number.
 */
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask;

public class TransitionDocumentSummaryDto
{
    public UserTaskEntityType EntityType { get; set; }

    public string DocKindLabel { get; set; }

    public string DocumentNumber { get; set; }
}
