/*
 * Lists the fields and dictionaries of the item creator; both lists start empty, so a new instance
 * can be filled without null checks.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.ItemCreator
{
    public class ItemMasterSettingItemCreatorColumnsDto
    {
        public IList<ItemMasterSettingItemCreatorFieldDto> Fields { get; set; } = new List<ItemMasterSettingItemCreatorFieldDto>();

        public IList<ItemMasterSettingItemCreatorDictionaryDto> Dictionaries { get; set; } = new List<ItemMasterSettingItemCreatorDictionaryDto>();
    }
}
