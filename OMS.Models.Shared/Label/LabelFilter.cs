/*
 * Filter for querying labels by name, an inactive flag and explicit label ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Label;

public class LabelFilter : BaseFilter
{
    public string Name { get; set; }
    public bool ShowInactive { get; set; }
    public long[] LabelIds { get; set; }

    /// <summary>
    /// Copies only name, ordering, update-date range and paging onto a NameFilter; ShowInactive and
    /// LabelIds are not carried, so a query built from the result cannot filter on them.
    /// </summary>
    public NameFilter GetNameFilter()
    {
        return new NameFilter
        {
            Name = Name,
            OrderBy = OrderBy,
            OrderDirection = OrderDirection,
            UpdatedFrom = UpdatedFrom,
            UpdatedTo = UpdatedTo,
            Skip = Skip,
            Take = Take,
        };
    }
}
