/*
 * Carries the settings for the order delete log report. These are ranges for the delete date and
 * the order date, the business object type, the user who deleted, an amount, and a customer or
 * vendor. Every field is nullable, so each one can be left unset.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports
{
    public class OrderDeleteLogsReportFilter: BaseReportFilter
    {
        public DateTime? DeletedDateFrom { get; set; }
        public DateTime? DeletedDateTo { get; set; }
        public DateTime? OrderDateFrom { get; set; }
        public DateTime? OrderDateTo { get; set; }
        public BusinessObjectType? OmsType { get; set; }
        public long? DeletedByUserId { get; set; }
        public decimal? Amount { get; set; }
        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }
    }
}
