/*
 * Schedule list tabs, valued 0 to 3 in declared order.
 */
namespace OMS.Schedule.Common.Models.Enums
{
    public enum ScheduleTabs
    {
        Unscheduled,

        Scheduled,

        InProcess,

        Completed,
    }
}
