/*
 * One start-production entry: request and plan ids, a quantity and an optional performer id.
 */
namespace OMS.Models.Schedule.Production.Contracts
{
    public class StartProductionItemContract
    {
        public long[] ProductionRequestIds { get; set; }
        public long[] ProductionPlanIds { get; set; }
        public decimal Qty { get; set; }
        public long? PerformerId { get; set; }
    }
}
