/*
 * Dictionary column of the item creator: a required flag, selectable values as NameDto entries and
 * ShowWhen conditions.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.ItemCreator
{
    public class ItemMasterSettingItemCreatorDictionaryDto : NameDto
    {
        public bool IsRequired { get; set; }

        public IList<NameDto> Values { get; set; }

        public IList<ItemMasterSettingConditionDto> ShowWhen { get; set; }
    }
}
