/*
 * Describes one report notification setting. It holds the report type, interval, month interval,
 * weekday, date-time and CC emails, with optional user, vendor and customer links.
 */
using System;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ReportNotifications;

namespace OMS.Models.Shared.ReportNotifications {
    public class ReportNotificationSettingDto : BaseDto {
        public SalesReportType ReportType { get; set; }

        public ReportNotificationIntervalType IntervalType { get; set; }

        public ReportMonthIntervalType MonthIntervalType { get; set; }

        public CustomDayOfWeek Day { get; set; }

        /// <summary>
        /// Each link has a nullable id hidden by [JsonIgnore] and a serialized object, so JSON
        /// output shows a link only through its object property.
        /// </summary>
        [JsonIgnore]
        public long? UserId { get; set; }

        public UserDto User { get; set; }
        
        [JsonIgnore]
        public long? VendorId { get; set; }

        public VendorListDto Vendor { get; set; }
        
        [JsonIgnore]
        public long? CustomerId { get; set; }

        public CustomerShortDto Customer { get; set; }

        public DateTime DateTime { get; set; }

        public string CCEmails { get; set; }
    }
}
