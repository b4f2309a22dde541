/*
 * Scheduling types: ProductionPlan is 0, Production is 1.
 */
namespace OMS.Schedule.Production.Models.Enums
{
    public enum SchedulingType
    {
        ProductionPlan,

        Production,
    }
}
