/*
 * Carries the order, item type and item ids to search scan logs for, plus flags for offering a
 * reset.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models
{
    public class SearchScanLogsInputModel
    {
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
        public BusinessObjectType OrderItemType { get; set; }
        public IList<long> OrderItemIds { get; set; }
        public bool CanResetLog { get; set; }
        public bool ShowResetLog { get; set; }
    }

}
