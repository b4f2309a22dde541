/*
 * Field column of the item creator with required and numeric flags and ShowWhen conditions, like
 * the dictionary column.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.ItemCreator
{
    public class ItemMasterSettingItemCreatorFieldDto : NameDto
    {
        public bool IsRequired { get; set; }

        public bool IsNumeric { get; set; }

        public IList<ItemMasterSettingConditionDto> ShowWhen { get; set; }
    }
}
