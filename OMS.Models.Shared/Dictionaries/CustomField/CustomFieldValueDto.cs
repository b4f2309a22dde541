using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    /// <summary>
    /// A custom field with its available values; a field that has a value of its own (HasValue)
    /// carries it in Value instead.
    /// </summary>
    public class CustomFieldValueDto : CustomFieldValueModel
    {
        public bool HasValue { get; set; }

        public IList<CustomFieldValueItemDto> AvailableValues { get; set; }
    }
}
