using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    /// <summary>
    /// Payload for creating a CustomField inline from the template editor without
    /// navigating away from the builder. Used when an admin wants to add a field
    /// to a template but could not find an existing one for the template's entity
    /// type. The server creates the CustomField row with <see cref="Owner"/> and
    /// <see cref="DataType"/>, then links it to the template as the chosen field.
    /// </summary>
    public class NewTemplateCustomFieldDto
    {
        /// <summary>
        /// Display label for the new CustomField.
        /// </summary>
        public string Label { get; set; }

        public CustomFieldType DataType { get; set; }

        /// <summary>
        /// JSON-serialized options for the CustomField type when applicable
        /// (e.g. <see cref="CheckboxOption"/> list for checkbox fields,
        /// <see cref="RadioButtonOption"/> list for radio fields).
        /// </summary>
        public string OptionsJson { get; set; }

        /// <summary>
        /// Seeds the new CustomField's DefaultIsRequired so the admin does not have
        /// to re-tick it in the CustomField admin surface for the value to gate tasks.
        /// </summary>
        public bool DefaultIsRequired { get; set; }

        /// <summary>
        /// Sync <see cref="CustomField.Owner"/> for the new field. The template field also stores business type; keep them aligned.
        /// </summary>
        public BusinessObjectType Owner { get; set; }

        /// <summary>
        /// Client-local reference (e.g., "tmp:uuid"). Returned in the
        /// <see cref="UserTaskFormTemplateFieldDto"/> rows so the client can match
        /// the newly-created real <see cref="UserTaskFormTemplateFieldDto.FieldRef"/>
        /// (which will be "custom:&lt;newId&gt;") back to the form row the admin configured.
        /// </summary>
        public string TempRef { get; set; }
    }
}
