/*
 * Carries an item and a switch that groups rows by date for the inventory item scan log report.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class InventoryItemScanLogReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }

        public bool GroupByDate { get; set; }
    }
}
