/*
 * Pairs a phase number with the quantity assigned to that phase.
 */
namespace OMS.Domain.Models.ProductionRequest
{
    public class ProductionMarkeredRequestSplitPhasesItemModel
    {
        public int PhaseNumber { get; set; }
        
        public decimal Qty { get; set; }
    }
}
