/*
 * Carries a CollectionCallSchedule value for one customer's AR dashboard work schedule.
 */
using OMS.Shared.Common.Enums.Customer;

namespace OMS.Models.Shared.Reports.ARDashboard {
    public class ARDashboardCustomerScheduleUpdateDto {
        public long CustomerId { get; set; }

        public CollectionCallSchedule WorkSchedule { get; set; }
    }
}
