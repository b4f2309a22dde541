using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common;

namespace OMS.Models.Shared.Filter.Dictionary.ItemMasterSettings
{
    public class ItemMasterSettingProductListFilter : BaseFilter
    {
        /// <summary>
        /// part name
        /// </summary>
        public string Name { get; set; }
        public string Description { get; set; }
        public long? BrandId { get; set; }
        public long? CategoryId { get; set; }
        /// <summary>
        /// Keyed by custom field id; each value is a numeric range to match.
        /// </summary>
        public Dictionary<long, RangeValue<decimal>> NumericCustomFields { get; set; }
        public Dictionary<long, string> TextCustomFields { get; set; }
        /// <summary>
        /// Keyed by dictionary id; each value lists the entries to match.
        /// </summary>
        public Dictionary<long, IList<long>> CustomDictionaries { get; set; }
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }

        /// <summary>
        /// id of numeric custom field to be sorted by
        /// </summary>
        public long? SortFieldId { get; set; }
        /// <summary>
        /// id of customer dictionary to be sorted by
        /// </summary>
        public long? SortDictionaryId { get; set; }
        public bool InStockOnly { get; set; }
    }
}
