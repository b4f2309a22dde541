/*
 * Master setting id with the expected rename previews; the list starts empty.
 */
namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings.RebuildItemNames;

public class RebuildItemNamesModel
{
    public long MasterSettingId { get; set; }
    public IList<ItemNameRebuildPreviewDto> Expected { get; set; } = new List<ItemNameRebuildPreviewDto>();
}
