/*
 * Carries an optional ItemId and two free-text source fields on top of BaseReportFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Inventory
{
    public class InventoryCostManagementReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }

        public string AddedBySource { get; set; }

        public string UsedBySource { get; set; }
    }
}
