/*
 * One ShowWhen condition: an attribute id and its listed value ids.
 */
namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingConditionDto
{
    public long AttributeId { get; set; }
    public IList<long> ValueIds { get; set; }
}
