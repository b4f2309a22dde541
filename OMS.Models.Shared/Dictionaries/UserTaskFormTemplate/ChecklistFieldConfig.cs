using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    /// <summary>
    /// Shape serialized to <see cref="UserTaskFormTemplateField.OptionsJson"/> when a field has DataType = Checklist.
    /// </summary>
    public class ChecklistFieldConfig
    {
        /// <summary>
        /// Defaults to an empty list, so a freshly deserialized config without items is never null.
        /// </summary>
        public IList<string> Items { get; set; } = new List<string>();
        public bool EnforceAdHoc { get; set; }
    }
}
