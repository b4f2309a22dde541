using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.UserTaskFormTemplate
{
    /// <summary>
    /// Template together with any new custom fields, which are saved together.
    /// </summary>
    public class SaveUserTaskFormTemplateModel
    {
        public UserTaskFormTemplateDto Template { get; set; }

        /// <summary>
        /// CustomField rows to create atomically with the template save.
        /// Each is referenced from <see cref="Template"/>.Fields by
        /// <see cref="NewTemplateCustomFieldDto.TempRef"/>.
        /// </summary>
        public IList<NewTemplateCustomFieldDto> NewCustomFields { get; set; } = new List<NewTemplateCustomFieldDto>();
    }
}
