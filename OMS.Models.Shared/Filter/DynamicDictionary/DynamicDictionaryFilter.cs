/*
 * Dynamic dictionary criteria: a name filter narrowed by a list of dictionary types.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.Models.Shared.Filter.DynamicDictionary
{
    public class DynamicDictionaryFilter : NameFilter
    {
        public IList<DynamicDictionaryType> DictionaryTypes { get; set; }
    }
}
