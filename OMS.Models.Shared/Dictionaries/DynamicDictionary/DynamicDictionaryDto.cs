/*
 * Holds a dynamic dictionary with its type, its items and a list of dimensions as NameDto entries.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Dictionaries;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.DynamicDictionary
{
    public class DynamicDictionaryDto : NameDto
    {
        public DynamicDictionaryType DictionaryType { get; set; }

        public IList<DynamicDictionaryItemDto> Items { get; set; }

        public List<NameDto> Dimensions { get; set; }
    }
}
