/*
 * Save request for a custom dictionary: the parent, its items and settings, and an
 * UnlinkFromOrders flag that defaults to false.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.CustomDictionary
{
    public class CustomDictionaryContract
    {
        public CustomDictionaryParentDto Parent { get; set; }
        public IList<CustomDictionaryItemDto> Items { get; set; }
        public IList<CustomDictionarySettingDto> Settings { get; set; }
        public bool UnlinkFromOrders { get; set; } = false;
    }
}
