/*
 * Flat link from an entity, by type and id, to a custom dictionary parent and optionally to one of
 * its items, with position and required flag.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionaryRelationListDto : BaseDto
    {
        /// <summary>
        /// Every member is virtual, so derived or proxy classes can override them.
        /// </summary>
        public virtual BusinessObjectType EntityType { get; set; }
        public virtual long EntityId { get; set; }
        public virtual long CustomDictionaryParentId { get; set; }
        /// <summary>
        /// Nullable while the parent id is not, so a link can name a dictionary without naming an
        /// item.
        /// </summary>
        public virtual long? CustomDictionaryItemId { get; set; }
        public virtual int Index { get; set; }
        public virtual bool IsRequired { get; set; }
    }
}
