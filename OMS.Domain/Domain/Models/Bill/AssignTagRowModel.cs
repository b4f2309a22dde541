using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;

namespace OMS.Domain.Models.Bill
{
    /// <summary>
    /// One row in the tag picker: a general label or a document tag, chosen by Kind.
    /// </summary>
    public class AssignTagRowModel
    {
        public AssignTagKind Kind { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public string Badge { get; set; }
        public bool IsTerminal { get; set; }

        public DocumentTagDto DocumentTag { get; set; }
        public LabelDto Label { get; set; }

        /// <summary>
        /// General rows read task settings from Label, others from DocumentTag.
        /// </summary>
        public bool IsGeneral => Kind == AssignTagKind.General;
        /// <summary>
        /// Null for non-general rows, and also when a general row has no Label.
        /// </summary>
        public CreateTaskMode? CreateTaskMode => Kind == AssignTagKind.General
                                                 ? Label?.CreateTaskMode
                                                 : default(CreateTaskMode?);

        /// <summary>
        /// True only for Yes or No, since those modes leave the user no choice; null or ask
        /// modes leave the toggle free.
        /// </summary>
        public bool TaskToggleLocked 
            => CreateTaskMode == OMS.Models.Shared.Dictionaries.Label.CreateTaskMode.Yes
            || CreateTaskMode == OMS.Models.Shared.Dictionaries.Label.CreateTaskMode.No;

        /// <summary>
        /// For a general row, starts checked on Yes or AskDefaultChecked. For a document tag it
        /// follows CreateTaskOnTagAssign, false if the tag is null.
        /// </summary>
        public bool DefaultTaskEnabled 
            => Kind == AssignTagKind.General
            ? Label?.CreateTaskMode == OMS.Models.Shared.Dictionaries.Label.CreateTaskMode.Yes
              || Label?.CreateTaskMode == OMS.Models.Shared.Dictionaries.Label.CreateTaskMode.AskDefaultChecked
            : DocumentTag?.CreateTaskOnTagAssign ?? false;

        /// <summary>
        /// Unlike the default above, AskDefaultChecked does not count here; only Yes creates the
        /// task without asking.
        /// </summary>
        public bool AutoCreatesTask
            => Kind == AssignTagKind.General
            ? Label?.CreateTaskMode == OMS.Models.Shared.Dictionaries.Label.CreateTaskMode.Yes
            : DocumentTag?.CreateTaskOnTagAssign ?? false;
    }
}
