/*
 * A named dictionary field with its NameCountDto values, its filter hierarchy and its position on
 * the product list.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingDictionaryFieldInfoDto : NameDto
{
    public List<NameCountDto> Values { get; set; }
    public int? FilterHierarchy { get; set; }
    public int? PositionOnProductList { get; set; }
}
