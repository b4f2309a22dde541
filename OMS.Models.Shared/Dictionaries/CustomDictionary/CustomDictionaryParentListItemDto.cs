/*
 * List row for a custom dictionary, naming the entity types it applies to as NameDto entries, with
 * an inactive flag.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionaryParentListItemDto : NameIndexDto
    {
        public List<NameDto> EntityTypes { get; set; }
        public bool IsInactive { get; set; }
    }
}
