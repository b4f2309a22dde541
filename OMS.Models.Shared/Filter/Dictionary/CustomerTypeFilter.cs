using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Dictionary
{
    public sealed class CustomerTypeFilter : NameFilter
    {
        public CustomerTypeFilter()
        {
        }

        /// <summary>
        /// Copies only name, sort, update dates and paging; every other field keeps its default.
        /// </summary>
        public CustomerTypeFilter(NameFilter nameFilter)
        {
            this.Name = nameFilter.Name;
            this.OrderBy = nameFilter.OrderBy;
            this.OrderDirection = nameFilter.OrderDirection;
            UpdatedFrom = nameFilter.UpdatedFrom;
            UpdatedTo = nameFilter.UpdatedTo;
            Skip = nameFilter.Skip;
            Take = nameFilter.Take;
        }

        /// <summary>
        /// (Optional) -> specific id to filter with.
        /// Exact match to this Id will be return (if exists).
        /// </summary>
        public long? Id { get; set; }
    }
}
