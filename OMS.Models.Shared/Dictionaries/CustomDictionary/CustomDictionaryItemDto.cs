using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    /// <summary>
    /// One value of a custom dictionary, optionally bound to an entity.
    /// </summary>
    public class CustomDictionaryItemDto : NameDescriptionDto
    {
        public string ParentName { get; set; }
        public long ParentId { get; set; }
        public long EntityId { get; set; }
        public bool IsRequired { get; set; }
        public BusinessObjectType EntityType { get; set; }
        /// <summary>
        /// Null when the item is not related to an entity.
        /// </summary>
        public long? RelationId { get; set; }
        public int? Index { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// The value given for the dictionary, as typed in an imported sheet.
        /// </summary>
        public string Value { get; set; }
    }
}
