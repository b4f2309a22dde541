/*
 * Base field settings plus the custom dictionary the entry refers to.
 */
using OMS.Models.Shared.Dictionaries.CustomDictionary;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingDictionaryInfoDto : BaseItemMasterSettingItemDto
{
    public CustomDictionaryOrderValueModel Dictionary { get; set; }
}
