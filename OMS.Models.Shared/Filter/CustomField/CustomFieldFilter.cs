/*
 * Name-based filter for custom fields with a ShowInactive flag; Map turns a NameFilter into this
 * type through the DeepClone extension.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Filter.CustomField;

public class CustomFieldFilter : NameFilter
{
    public bool ShowInactive { get; set; }

    public static CustomFieldFilter Map(NameFilter filter)
    {
        return filter.DeepClone<NameFilter, CustomFieldFilter>();
    }
}
