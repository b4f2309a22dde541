/*
 * Holds the production request ids whose landed cost documents the panel loads; the list starts
 * out empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Schedule.LandedCost.ViewModels.DetailedPanels.Models
{
    public class LandedCostProductionInfoDetailedModel
    {
        public LandedCostProductionInfoDetailedModel()
        {
            ProductionRequestIds = new List<long>();
        }

        public IList<long> ProductionRequestIds { get; set; }
    }
}
