/*
 * Production buckets numbered 0 to 3 in declared order, so an unset value is All.
 */
namespace OMS.Models.Schedule.Production.Enums
{
    public enum ProductionBucket
    {
        All,
        NotStarted,
        InProduction,
        Completed
    }
}
