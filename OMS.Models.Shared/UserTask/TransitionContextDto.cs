/*
 * Context for choosing the next step after a task. It holds the source tag, the next-step mode, a
 * flag saying whether a choice is required, candidate next tags and a document summary. Candidates
 * starts empty, not null.
 */
using OMS.Models.Shared.Dictionaries.Tag;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class TransitionContextDto
{
    public TransitionTagRefDto Source { get; set; }

    public NextStepMode Mode { get; set; }

    public bool RequiresSelection { get; set; }

    public IList<NextTagCandidateDto> Candidates { get; set; } = new List<NextTagCandidateDto>();

    public TransitionDocumentSummaryDto DocumentSummary { get; set; }
}
