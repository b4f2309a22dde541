/*
 * Holds the criteria for document tag searches: a business object type and an active state on top
 * of the name, paging and ordering that NameFilter supplies. It can be built empty, from skip and
 * take values, or from an existing NameFilter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.Dictionary
{
    public class DocumentTagFilter : NameFilter
    {
        public BusinessObjectType BusinessObjectType { get; set; } = BusinessObjectType.Undefined;

        public DocumentTagFilter()
        {
        }

        public DocumentTagFilter(int skip, int take)
        {
            this.Skip = skip;
            this.Take = take;
        }

        /// <summary>
        /// Runs the copying constructor first and then sets ActiveState and BusinessObjectType, so
        /// the given type replaces the Undefined default from the initializer.
        /// </summary>
        public DocumentTagFilter(NameFilter filter, ActiveState activeState, BusinessObjectType businessObjectType)
            : this(filter)
        {
            this.ActiveState = activeState;
            this.BusinessObjectType = businessObjectType;
        }

        /// <summary>
        /// Copies only name, skip, take and ordering. ActiveState keeps its default and
        /// BusinessObjectType stays Undefined.
        /// </summary>
        public DocumentTagFilter(NameFilter filter)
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
