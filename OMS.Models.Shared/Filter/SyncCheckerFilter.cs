/*
 * Report filter for sync checks by entity type, with an optional item type and sync direction and
 * a switch for per-day grouping.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class SyncCheckerFilter : BaseReportFilter
    {
        /// <summary>
        /// Starts ReplacedItemTypes as an empty list so code can add to it without a null check;
        /// the setter can still replace it.
        /// </summary>
        public SyncCheckerFilter()
        {
            ReplacedItemTypes = new List<int>();
        }
        public BusinessObjectType EntityType { get; set; }
        public ItemType? ItemType { get; set; }
        public SyncDirection? SyncDirection { get; set; }
        public bool GroupByDay { get; set; }
        public IList<int> ReplacedItemTypes { get; set; }
    }
}
