/*
 * Production buckets valued 0 to 3, with All first at 0.
 */
namespace OMS.Schedule.Common.Models.Enums
{
    public enum ProductionBucket
    {
        All,
        NotStarted,
        InProduction,
        Completed
    }
}
