/*
 * Holds estimated, logged and remaining minutes of work and derives the remaining and logged
 * shares of the estimate as percentages. Any null input yields null through lifted arithmetic.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.WorkOrder.Logs
{
    public class WorkOrderDurations : BaseDto
    {
        public long? EstimatedMinutes { get; set; }

        public long? LoggedMinutes { get; set; }

        public long? RemainingMinutes { get; set; }

        public decimal? RemainingPercent
        {
            get
            {
                const int MaxPercent = 100;

                // Zero remaining minutes returns 100 before any division. For example, 30
                // remaining of 120 estimated gives 30 / 120 * 100 = 25.
                if (RemainingMinutes == 0)
                    return MaxPercent;

                // A zero estimate with work still remaining returns 0, because decimal division by
                // zero would throw DivideByZeroException.
                if (EstimatedMinutes == 0)
                    return 0;

                return RemainingMinutes / (decimal?)EstimatedMinutes * MaxPercent;
            }
        }

        public decimal? LoggedPercent
        {
            get
            {
                const int MaxPercent = 100;

                // Zero logged minutes returns 0 even when the estimate is also zero.
                if (LoggedMinutes == 0)
                    return 0;

                // A zero estimate with logged time returns 100. The result is not capped: 90
                // logged of 60 estimated gives 150.
                if (EstimatedMinutes == 0)
                    return MaxPercent;

                return LoggedMinutes / (decimal?)EstimatedMinutes * MaxPercent;
            }
        }
    }
}
