/*
 * Criteria for picking custom reports by type, sub-type or id; each is nullable, so any may be
 * left unset.
 */
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Reports
{
    public class CustomReportFilter
    {
        public ReportTypes? Type { get; set; }

        public int? ReportSubType { get; set; }

        public long? Id { get; set; }
    }
}
