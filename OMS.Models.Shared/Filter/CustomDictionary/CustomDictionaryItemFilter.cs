/*
 * Name-based filter for the items of one custom dictionary, chosen by a non-nullable ParentId.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.CustomDictionary;

public class CustomDictionaryItemFilter : NameFilter
{
    public long ParentId { get; set; }
}
