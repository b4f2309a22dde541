/*
 * Scheduling kinds numbered 0 to 3; the explicit values continue the implicit sequence.
 */
namespace OMS.Models.Schedule.Common.Enums
{
    public enum SchedulingType
    {
        Production,
        Shipping,
        Week = 2,
        Schedule = 3
    }
}
