/*
 * Custom field definition: type, per-entity settings, inactive and locked flags, optional
 * e-commerce channel id, and the basis for its requirement.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldDto : NameIndexDto
    {
        public CustomFieldType Type { get; set; }
        /// <summary>
        /// Has no initializer, unlike the lists in CustomDictionaryParentDto, so it is null until
        /// set.
        /// </summary>
        public IList<CustomFieldSettingDto> Settings { get; set; }
        public bool IsInactive { get; set; }
        public long? ECommerceChannelId { get; set; }
        public CustomFieldRequirementBasedOf RequirementBasedOf { get; set; }
        public bool IsLocked { get; set; }
    }
}
