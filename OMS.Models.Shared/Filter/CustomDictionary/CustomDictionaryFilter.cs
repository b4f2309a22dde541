/*
 * Name-based filter for custom dictionaries that adds a ShowInactive flag and a static Map method,
 * which converts a NameFilter into this type through the DeepClone extension.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Filter.CustomDictionary;

public class CustomDictionaryFilter : NameFilter
{
    public bool ShowInactive { get; set; }

    public static CustomDictionaryFilter Map(NameFilter filter)
    {
        return filter.DeepClone<NameFilter, CustomDictionaryFilter>();
    }
}
