/*
 * Holds decimal counts for today and tomorrow in a schedule.
 */
namespace OMS.Schedule.Common.Models
{
    public class ScheduleDaysCounter
    {
        public decimal TodayCounter { get; set; }
        public decimal TomorrowCounter { get; set; }
    }
}
