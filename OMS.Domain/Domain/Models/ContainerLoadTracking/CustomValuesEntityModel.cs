using OMS.Models.Shared.Dictionaries.CustomField;

namespace OMS.Domain.Models.ContainerLoadTracking
{
    /// <summary>
    /// One custom field of a container load or of its line, with the value chosen for it.
    /// </summary>
    public class CustomValuesEntityModel
    {
        public CustomFieldListItemDto CustomField { get; set; }
        public CustomFieldValueModel CustomFieldValue { get; set; }
    }
}
