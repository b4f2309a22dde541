/*
 * Master setting for item naming: brand, category and a NameDto item, a prefix with start and last
 * numbers, separators, and the text-field and dictionary entries whose settings build names and
 * descriptions.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.CustomField;

namespace OMS.Models.Shared.Dictionaries.ItemMasterSettings;

public class ItemMasterSettingDto : BaseDto
{
    public string Name { get; set; }

    /// <summary>
    /// Id and raw settings JSON properties are left out of Newtonsoft JSON, which carries the
    /// expanded Brand, Category and FakeItem objects instead.
    /// </summary>
    [JsonIgnore]
    public long? BrandId { get; set; }
    public BrandDto Brand { get; set; }

    [JsonIgnore]
    public long? CategoryId { get; set; }
    public CategoryDto Category { get; set; }

    [JsonIgnore]
    public string FieldsSettingsJSON { get; set; }
    
    [JsonIgnore]
    public long? FakeItemId { get; set; }
    public NameDto FakeItem { get; set; }
    public string Prefix { get; set; }
    public int? StartNumber { get; set; }
    public int? LastNumber { get; set; }

    public string NameSeparator { get; set; }
    public string DescriptionSeparator { get; set; }

    public IList<ItemMasterSettingTextFieldInfoDto> TextFields { get; set; }
    public IList<ItemMasterSettingDictionaryInfoDto> Dictionaries { get; set; }
}
