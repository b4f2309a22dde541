/*
 * Holds an optional ItemId and bool switches on BaseReportFilter.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.Enums;

namespace OMS.Models.Shared.Filter.Reports.Inventory
{
    public class InventoryAgingSummaryReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }
        public bool HideZeroQtyItems { get; set; }
        /// <summary>
        /// Unlike the AR filters' Show switches, these seven start false, so a new filter has every
        /// ShowTotal switch off until a caller turns one on.
        /// </summary>
        public bool ShowTotal30 { get; set; }
        public bool ShowTotal60 { get; set; }
        public bool ShowTotal90 { get; set; }
        public bool ShowTotal120 { get; set; }
        public bool ShowTotal180 { get; set; }
        public bool ShowTotal365 { get; set; }
        public bool ShowTotalOver365 { get; set; }
    }
}
