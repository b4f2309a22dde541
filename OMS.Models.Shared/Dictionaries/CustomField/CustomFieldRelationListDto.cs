/*
 * Flat link on BaseUidDto from an entity, by type and id, to a custom field, with the stored
 * value, position and required flag.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    public class CustomFieldRelationListDto: BaseUidDto
    {
        public BusinessObjectType EntityType { get; set; }
        public long EntityId { get; set; }
        public long CustomFieldId { get; set; }
        /// <summary>
        /// Stored as a string whatever the field's type.
        /// </summary>
        public string Value { get; set; }
        public int Index { get; set; }
        public bool IsRequired { get; set; }
    }
}
