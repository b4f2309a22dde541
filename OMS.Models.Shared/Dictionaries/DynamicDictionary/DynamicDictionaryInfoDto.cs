/*
 * Summarizes a dynamic dictionary by type, whether it has items and a category relationship type,
 * and can be narrowed to a plain NameDescriptionDto.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Dictionaries.DynamicDictionary
{
    public class DynamicDictionaryInfoDto : NameDescriptionDto
    {
        public DynamicDictionaryType DictionaryType { get; set; }

        public bool HasItems { get; set; }

        // Set for categories.
        public CategoryRelationshipType CategoryRelationshipType { get; set; }

        /// <summary>
        /// Copies only the base id, name, description and business object fields into a new object;
        /// DictionaryType, HasItems and CategoryRelationshipType are dropped.
        /// </summary>
        public NameDescriptionDto ToNameDescriptionDto()
        {
            return new NameDescriptionDto
            {
                Id = Id,
                Name = Name,
                Description = Description,
                BusinessObjectId = BusinessObjectId,
                BusinessObjectType = BusinessObjectType,
                BusinessObjectUId = BusinessObjectUId
            };
        }
    }
}
