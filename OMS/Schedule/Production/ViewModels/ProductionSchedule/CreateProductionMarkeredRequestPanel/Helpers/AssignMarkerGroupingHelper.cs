using System.Collections.Generic;
using System.Linq;


namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers
{
    public partial class AssignMarkerGroupingHelper
    {
        /// <summary>
        /// Gets ordered list of <see cref="IAssignMarkerGroupingItem" />,
        /// with assigned grouping flags.
        /// </summary>
        /// <param name="items">List of <see cref="IAssignMarkerGroupingItem" /> that should be grouped.</param>
        /// <returns>List of <see cref="IAssignMarkerGroupingItem" />.</returns>
        public List<T> Group<T>(IList<T> items)
            where T : IAssignMarkerGroupingItem
        {
            // Flags are cleared first so stale markers from an earlier grouping do not survive on
            // items that are no longer first.
            ClearFlags(items);
            var orderedItems = Order(items);
            // Flags must be set after ordering, since "first" depends on the final position.
            AssignFlags(orderedItems);

            return orderedItems;
        }

        /// <summary>
        /// Clears flags:
        /// <see cref="IAssignMarkerGroupingItem.FirstItemInItemSet" />,
        /// <see cref="IAssignMarkerGroupingItem.FirstItemInGroup" />.
        /// </summary>
        /// <param name="items">List of <see cref="IAssignMarkerGroupingItem" /> that should be grouped.</param>
        public void ClearFlags<T>(IList<T> items)
            where T : IAssignMarkerGroupingItem
        {
            foreach (var item in items)
            {
                item.FirstItemInItemSet = false;
                item.FirstItemInGroup = false;
            }
        }

        /// <summary>
        /// Sets the flags on the ordered list: the first item of each item set, and the first item
        /// of each group (same item set, dimension, dimension value and qty as the ordering keys).
        /// </summary>
        private void AssignFlags<T>(IList<T> items)
            where T : IAssignMarkerGroupingItem
        {
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var previous = i > 0 ? items[i - 1] : default;
                item.FirstItemInItemSet = i == 0 || previous.ItemSetId != item.ItemSetId;
                item.FirstItemInGroup = item.FirstItemInItemSet
                    || previous.DimensionId != item.DimensionId
                    || previous.DimensionValueId != item.DimensionValueId
                    || previous.DimensionValueQty != item.DimensionValueQty;
            }
        }

        /// <summary>
        /// Gets ordered by <see cref="IAssignMarkerGroupingItem.ItemSetId" />
        /// list of <see cref="IAssignMarkerGroupingItem" />.
        /// </summary>
        /// <param name="items">List of <see cref="IAssignMarkerGroupingItem" /> that should be ordered.</param>
        /// <returns>Ordered list of <see cref="IAssignMarkerGroupingItem" />.</returns>
        private List<T> Order<T>(IList<T> items)
            where T : IAssignMarkerGroupingItem
        {
            // Item sets keep the order in which each first appears in the input, not their id
            // order.
            var itemSetOrder = items.Select(x => x.ItemSetId).Distinct().ToList();

            return items
                .OrderBy(x => itemSetOrder.IndexOf(x.ItemSetId))
                .ThenByDescending(x => x.DimensionId.HasValue)
                .ThenBy(x => x.DimensionId)
                .ThenBy(x => x.DimensionValueId)
                .ThenBy(x => x.DimensionValueQty)
                .ToList();
        }
    }
}
