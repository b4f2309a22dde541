using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CustomField;

namespace OMS.Models.Shared.Dictionaries.CustomField
{
    /// <summary>
    /// Custom field value as shown on an entity, together with its type and order.
    /// </summary>
    public class CustomFieldValueModel : NameDto
    {
        /// <summary>
        /// Null when the value is not yet stored as a relation.
        /// </summary>
        public Guid? CustomFieldRelationId { get; set; }
        public bool IsRequired { get; set; }
        public string Value { get; set; }
        public int Index { get; set; }
        public CustomFieldType Type { get; set; }
    }
}
