using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.Tag
{
    /// <summary>
    /// Projection of an allowed-next tag for the Transition Tag dialog. Joins the
    /// underlying tag row with its rule's task-creation override, producing a
    /// single shape the UI can render without caring whether the tag came from
    /// UserTaskType or UserSystemTag (kind pill handles that).
    /// </summary>
    public class NextTagCandidateDto
    {
        /// <summary>
        /// Kind and Id together identify the tag, since ids can repeat across kinds.
        /// </summary>
        public TagKind Kind { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Tag color (hex). Populated only for system tags today — task types
        /// don't store a color yet; the UI falls back to the base-gray swatch.
        /// </summary>
        public string Color { get; set; }

        /// <summary>Source tag name, for the "Transition to `X`" dialog header.</summary>
        public string TypeLabel { get; set; }

        /// <summary>
        /// Terminal tags end a pipeline, so no further transitions follow them.
        /// </summary>
        public bool IsTerminal { get; set; }

        /// <summary>
        /// The effective <c>CreateTaskOnAssign</c> flag applied to this transition
        /// (written to the row's <c>CreateTaskOnAssignOverride</c> on save).
        /// </summary>
        public bool CreateTaskOnAssign { get; set; }

        /// <summary>Whether the dialog's "Skip task creation" checkbox is interactable.</summary>
        public bool AllowSkipTaskCreation { get; set; }

        /// <summary>Per-rule task-name override, or the tag's default name.</summary>
        public string TaskNameSeed { get; set; }

        /// <summary>
        /// Defaults offered in the dialog. Null leaves the value blank.
        /// </summary>
        public long? AssigneeUserIdSeed { get; set; }
        /// <summary>
        /// Due date is given as a number of days after assignment.
        /// </summary>
        public int? DueInDaysSeed { get; set; }
    }
}
