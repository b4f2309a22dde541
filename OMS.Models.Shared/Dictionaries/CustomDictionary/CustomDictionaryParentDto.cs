/*
 * A whole custom dictionary on top of NameIndexDto: its items, per-entity settings, inactive flag
 * and CustomDictionaryType.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.CustomDictionary;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionaryParentDto: NameIndexDto
    {
        /// <summary>
        /// Items and Settings start as empty lists, so a new parent can be filled without null
        /// checks. Their setters can still put null back.
        /// </summary>
        public CustomDictionaryParentDto()
        {
            Items = new List<CustomDictionaryItemDto>();
            Settings = new List<CustomDictionarySettingDto>();
        }
        public IList<CustomDictionaryItemDto> Items { get; set; }
        public IList<CustomDictionarySettingDto> Settings { get; set; }
        public bool IsInactive { get; set; }
        public CustomDictionaryType Type { get; set; }
    }
}
