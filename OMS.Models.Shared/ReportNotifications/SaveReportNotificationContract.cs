/*
 * Carries the input for saving a report notification setting. It uses plain nullable user, vendor
 * and customer ids instead of nested objects.
 */
using System;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ReportNotifications;

namespace OMS.Models.Shared.ReportNotifications {
    public class SaveReportNotificationContract : BaseDto {
        public SalesReportType ReportType { get; set; }

        public ReportNotificationIntervalType IntervalType { get; set; }

        public ReportMonthIntervalType MonthIntervalType { get; set; }

        public CustomDayOfWeek Day { get; set; }

        public long? UserId { get; set; }
        
        public long? VendorId { get; set; }
        
        public long? CustomerId { get; set; }
        
        /// <summary>
        /// Unlike the setting DTO's DateTime, this time comes with a separate integer UtcOffSet.
        /// </summary>
        public DateTime Time { get; set; }

        public string CCEmails { get; set; }

        public int UtcOffSet { get; set; }
    }
}
