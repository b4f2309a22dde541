/*
 * Carries the settings for the inventory valuation detail report: an item or a list of inventory
 * parameter models, and item class, brand, department and category lists. It also holds customer,
 * sales rep and customer type choices, display switches, a document number, and the company's time
 * zone id with its UTC offset in minutes.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class InventoryValuationDetailReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }

        /// <summary>
        /// These are InventoryParamModel entries; the summary valuation filter has no field like
        /// this.
        /// </summary>
        public IList<InventoryParamModel> Models { get; set; } 

        public bool OnlyItemsWithNotZeroQty { get; set; }

        public bool ShowCost { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public long? CustomerId { get; set; }

        public IList<long> SalesRepIds { get; set; }

        public IList<long> CustomerTypesIds { get; set; }

        public bool IncludeInactiveItems { get; set; }

        public bool ShowQbReconciliation { get; set; }

        public bool IncludeInTransitInvoiced { get; set; }
        public bool ExcludeInReview { get; set; }
        public string DocumentNumber { get; set; }
        public string CompanyTimeZoneId { get; set; }
        public int? CompanyUtcOffsetMinutes { get; set; }
    }
}
