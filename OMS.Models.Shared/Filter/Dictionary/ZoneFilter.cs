/*
 * Holds the criteria for zone searches: an active state on top of NameFilter. It is built empty,
 * from skip and take, or from an existing NameFilter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Dictionary
{
    public class ZoneFilter : NameFilter
    {
        public ZoneFilter()
        {
        }

        public ZoneFilter(int skip, int take)
        {
            this.Skip = skip;
            this.Take = take;
        }

        /// <summary>
        /// Runs the one-argument constructor first to copy the name, paging and ordering, then sets
        /// ActiveState. The one-argument form alone leaves ActiveState at its default.
        /// </summary>
        public ZoneFilter(NameFilter filter, ActiveState activeState)
            : this(filter)
        {
            this.ActiveState = activeState;
        }

        public ZoneFilter(NameFilter filter)
        {
            Name = filter.Name;
            Skip = filter.Skip;
            Take = filter.Take;
            OrderBy = filter.OrderBy;
            OrderDirection = filter.OrderDirection;
        }

        public ActiveState ActiveState { get; set; }
    }
}
