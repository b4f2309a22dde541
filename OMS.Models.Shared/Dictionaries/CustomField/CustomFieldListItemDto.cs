/*
 * List row for a custom field: the entity types it applies to as NameDto entries, index, code,
 * flags and requirement basis. It is built on NameDto and holds Index itself.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldListItemDto: NameDto
    {
        public List<NameDto> EntityTypes { get; set; }
        public int Index { get; set; }
        public string Code { get; set; }
        public bool IsInactive { get; set; }
        public long? ECommerceChannelId { get; set; }
        public CustomFieldRequirementBasedOf RequirementBasedOf { get; set; }
        public bool IsLocked { get; set; }
    }
}
