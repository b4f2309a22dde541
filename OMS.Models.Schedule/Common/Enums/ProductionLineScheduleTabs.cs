/*
 * Tab values for the production line schedule, numbered 0 to 4 in declaration order.
 */
namespace OMS.Models.Schedule.Common.Enums
{
    public enum ProductionLineScheduleTabs
    {
        Request,
        Scheduled,
        Production,
        Closed,

        /// <summary>
        /// The explicit 4 continues Closed's implicit 3.
        /// </summary>
        History = 4,
    }
}
