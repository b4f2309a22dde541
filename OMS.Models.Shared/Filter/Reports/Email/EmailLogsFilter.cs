/*
 * Holds email log report values on BaseReportFilter: two from/to date pairs, order details, a
 * nullable status and optional owner ids.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Models.Shared.Filter.Reports.Email
{
    public class EmailLogsFilter : BaseReportFilter
    {
        /// <summary>
        /// CreateDate and ScheduledDate bounds are nullable one by one, so each range can be open
        /// at either end.
        /// </summary>
        public DateTime? CreateDateFrom { get; set; }
        public DateTime? CreateDateTo { get; set; }
        public DateTime? ScheduledDateFrom { get; set; }
        public DateTime? ScheduledDateTo { get; set; }
        public string Email { get; set; }
        public long? OrderId { get; set; }
        /// <summary>
        /// OrderType is a nullable BusinessObjectType kept apart from OrderId.
        /// </summary>
        public BusinessObjectType? OrderType { get; set; }
        public string OrderNumber { get; set; }
        public EmailStatusType? Status { get; set; }

        /// <summary>
        /// The rows are asked for as a download (the export), not for the grid.
        /// </summary>
        public bool IsDownloaded { get; set; }
        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }
        public long? UserId { get; set; }
    }
}
