/*
 * A name filter narrowed by an optional item set and an optional item set item.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter
{
    public class MarkerFilter : NameFilter
    {
        public long? ItemSetId { get; set; }
        public long? ItemSetItemId { get; set; }
    }
}
