/*
 * Holds a master setting id, text-field values and chosen dictionary value ids, keyed by long ids.
 */
namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class BuildItemMasterDescriptionModel
{
    public long? MasterSettingId { get; set; }
    public Dictionary<long, string> FieldValues { get; set; }
    public Dictionary<long, long?> DictionaryValues { get; set; }
}
