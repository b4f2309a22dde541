using OMS.Shared.Common.Enums.CustomField;
using System;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    /// <summary>
    /// One field placed on a template. Id is null until the row has been saved.
    /// </summary>
    public class UserTaskFormTemplateFieldDto
    {
        public Guid? Id { get; set; }
        public Guid? TemplateId { get; set; }
        /// <summary>
        /// Refers to an existing field, or to a new field's TempRef until that field is created.
        /// </summary>
        public string FieldRef { get; set; }
        public string Label { get; set; }
        public string Section { get; set; }
        public int DisplayOrder { get; set; }
        public bool IsVisible { get; set; }
        public bool IsEditable { get; set; }
        public bool IsRequiredToComplete { get; set; }

        /// <summary>
        /// Tag Editor "only apply to new assignments" — when false, the gate skips
        /// tasks that were assigned before the template was last saved. Default is
        /// true (matches historical behavior of strict gating).
        /// </summary>
        public bool EnforceForExistingTasks { get; set; } = true;

        /// <summary>
        /// Template save version when this row was first persisted. Tasks with
        /// OpenedTemplateVersion below this value are excluded from requiredness
        /// checks for this field, so a task that started before the requirement
        /// was added or the template was last modified still completes unblocked.
        /// </summary>
        public int EnforcedFromVersion { get; set; }

        /// <summary>
        /// Nullable. When null, the type comes from the referenced field.
        /// </summary>
        public CustomFieldType? DataType { get; set; }

        public string OptionsJson { get; set; }
   }
}
