/*
 * Describes one item to start in production and links the requests, plans, orders and customers it
 * serves. It also holds the item, quantity, optional running quantity, performer and a Trackable
 * flag.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Performer;

namespace OMS.Schedule.Production.Models.StartProduction
{
    public class StartProductionItemModel
    {
        public IList<long> ProductionRequestIds { get; set; }
        public IList<long> ProductionPlanIds { get; set; }
        public IList<string> OrderNumbers { get; set; }
        public IList<string> CustomerNames { get; set; }
        public long ItemId { get; set; }
        public string Name { get; set; }
        public string? Description { get; set; }
        public decimal Qty { get; set; }
        public decimal? RunningQty { get; set; }
        public PerformerDto Performer { get; set; }
        public bool Trackable { get; set; }
    }
}
