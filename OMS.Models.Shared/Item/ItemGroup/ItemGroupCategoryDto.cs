/*
 * Links a category to an item for bundling. CategoryId is left out of JSON, so serialized output
 * carries the Category object instead.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Category;

namespace OMS.Models.Shared.Item.ItemGroup
{
    /// <summary>
    /// Category option for bundling
    /// </summary>
    public class ItemGroupCategoryDto : BaseDto
    {
        [JsonIgnore] public long CategoryId { get; set; }

        public CategoryDto? Category { get; set; }

        public long ItemId { get; set; }
    }
}
