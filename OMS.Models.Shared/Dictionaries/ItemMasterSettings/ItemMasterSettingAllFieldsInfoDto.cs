/*
 * Groups a master setting's text fields and dictionaries with its name and description separators;
 * both lists start empty rather than null.
 */
namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingAllFieldsInfoDto
{
    public string NameSeparator { get; set; }
    public string DescriptionSeparator { get; set; }
    
    public IList<ItemMasterSettingTextFieldInfoDto> TextFields { get; set; } = new List<ItemMasterSettingTextFieldInfoDto>();
    public IList<ItemMasterSettingDictionaryInfoDto> Dictionaries { get; set; } = new List<ItemMasterSettingDictionaryInfoDto>();
}
