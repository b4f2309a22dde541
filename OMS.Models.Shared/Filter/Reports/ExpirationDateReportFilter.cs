/*
 * Carries the settings for the expiration date report: an item or SKU, ranges for the expiration
 * date and for the days left to expire, source and lot numbers, an inventory location and a
 * status. It holds data only.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class ExpirationDateReportFilter: BaseReportFilter
    {
        public long? ItemId { get; set; }

        public string Sku { get; set; }

        public DateTime? ExpirationDateFrom { get; set; }

        public DateTime? ExpirationDateTo { get; set; }

        public int? DaysToExpireFrom { get; set; }

        public int? DaysToExpireTo { get; set; }

        public string SourceNumber { get; set; }

        public string LotNumber { get; set; }

        public long? InventoryLocationId { get; set; }

        public ExpirationDateReportStatus Status { get; set; }
    }
}
