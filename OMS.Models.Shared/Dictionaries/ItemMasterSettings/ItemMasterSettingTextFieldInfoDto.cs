/*
 * Base field settings for a custom text field, plus a flag marking it numeric.
 */
using OMS.Models.Shared.Dictionaries.CustomField;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingTextFieldInfoDto : BaseItemMasterSettingItemDto
{
    public CustomFieldValueModel Field { get; set; }
    public bool IsNumeric { get; set; }
}
