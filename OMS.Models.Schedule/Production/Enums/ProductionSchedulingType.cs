/*
 * Chooses between scheduling production plans, value 0, and production, value 1.
 */
namespace OMS.Models.Schedule.Production.Enums
{
    public enum ProductionSchedulingType
    {
        ProductionPlan,
        Production
    }
}
