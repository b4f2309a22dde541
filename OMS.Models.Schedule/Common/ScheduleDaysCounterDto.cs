/*
 * Holds two decimal counters, one for today and one for tomorrow.
 */
namespace OMS.Models.Schedule.Common;

public class ScheduleDaysCounterDto
{
    public decimal TodayCounter { get; set; }
    public decimal TomorrowCounter { get; set; }
}
