/*
 * Filter options: text fields and dictionary fields, both lists created empty so callers can add
 * to them without a null check.
 */
namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingFilterInfoDto
{   
    public List<ItemMasterSettingFilterTextFieldInfoDto> TextFields { get; set; } = new List<ItemMasterSettingFilterTextFieldInfoDto>();
    public List<ItemMasterSettingDictionaryFieldInfoDto> Dictionaries { get; set; } = new List<ItemMasterSettingDictionaryFieldInfoDto>();
}
