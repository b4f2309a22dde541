/*
 * Criteria for the items of one dynamic dictionary type, on top of the name filter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Filter.DynamicDictionary
{
    public class DynamicDictionaryItemFilter : NameFilter
    {
        public DynamicDictionaryType DictionaryType { get; set; }
        /// <summary>
        /// Builds the result through NameFilter.GetFilter from the given filter, then sets
        /// DictionaryType to the passed value.
        /// </summary>
        public static DynamicDictionaryItemFilter GetFilter(NameFilter filter, DynamicDictionaryType dynamicDictionaryType)
        {
            var result = NameFilter.GetFilter<DynamicDictionaryItemFilter>(filter);
            result.DictionaryType = dynamicDictionaryType;
            return result;
        }
    }
}
