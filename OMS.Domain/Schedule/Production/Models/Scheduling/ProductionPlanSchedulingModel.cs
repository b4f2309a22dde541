/*
 * Combines one date's production plan items with the performer capacity figures and zone figures
 * for that date.
 */
using System;
using System.Collections.Generic;
using OMS.Schedule.Common.Models;

namespace OMS.Schedule.Production.Models.Scheduling
{
    public class ProductionPlanSchedulingModel
    {
        public DateTime Date { get; set; }
        public IList<ProductionPlanModel> PlanItems { get; set; }
        public IList<PerformerDayCapacityInfoModel> PerformerDayInfos { get; set; }
        public IList<ZoneDayInfoModel> ZoneInfos { get; set; }
    }
}
