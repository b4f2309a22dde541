/*
 * Configures one field of an item master setting: whether it is required, its prefix, suffix and
 * order within names and descriptions, its filter order and list position, and when to show it.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public abstract class BaseItemMasterSettingItemDto: IIdModel
{
    public long? Id { get; set; }
    public bool IsRequired { get; set; } = false;
    public string DescriptionPrefix { get; set; }
    public string DescriptionSuffix { get; set; }
    public int? DescriptionHierarchy { get; set; }
    public int? FilterHierarchy { get; set; }
    public int? PositionOnProductList { get; set; }
    public string NamePrefix { get; set; }
    public string NameSuffix { get; set; }
    public int? NameHierarchy { get; set; }
    /// <summary>
    /// Each condition pairs an attribute id with value ids; the list is null unless assigned.
    /// </summary>
    public IList<ItemMasterSettingConditionDto> ShowWhen { get; set; }
}
