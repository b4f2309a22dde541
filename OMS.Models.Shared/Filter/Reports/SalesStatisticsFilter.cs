/*
 * Carries a token, a sales date range, a product and an optional warehouse, with switches for
 * undelivered sales only and for counting skipped days. It has no base class.
 */
namespace OMS.Models.Shared.Filter.Reports
{
    public class SalesStatisticsFilter
    {
        public string Token { get; set; }

        public DateTime SalesFrom { get; set; }

        public DateTime SalesTo { get; set; }

        public long ProductId { get; set; }

        public long? WarehouseId { get; set; }

        public bool ShowNotDeliveredOnly { get; set; }

        public bool CountSkippedDays { get; set; }
    }
}
