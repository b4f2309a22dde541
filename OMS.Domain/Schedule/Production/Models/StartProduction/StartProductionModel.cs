/*
 * Groups the items to start under one batch number, alongside performer capacity figures.
 */
using System.Collections.Generic;

namespace OMS.Schedule.Production.Models.StartProduction
{
    public class StartProductionModel
    {
        public string BatchNumber { get; set; }
        public IList<StartProductionItemModel> Items { get; set; }
        public IList<PerformerDayCapacityInfoModel> PerformerCapacities { get; set; }
    }
}
