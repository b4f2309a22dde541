/*
 * Compact custom field description on NameIndexDto: required flag, type, optional e-commerce
 * channel id and requirement basis.
 */
using System;
using System.Runtime.CompilerServices;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class ShortCustomFieldDto : NameIndexDto
    {
        public bool Required { get; set; }
        public CustomFieldType Type { get; set; }
        public long? ECommerceChannelId { get; set; }
        public CustomFieldRequirementBasedOf RequirementBasedOf { get; set; }
    }
}
