/*
 * Groups one date's plan items with the performers' day capacities and the zones' day information
 * for that date.
 */
using System.Collections.Generic;
using System;
using OMS.Models.Schedule.Common;

namespace OMS.Models.Schedule.Production.Scheduling
{
    public class ProductionPlanSchedulingDto
    {
        public DateTime Date { get; set; }
        public IList<ProductionPlanDto> PlanItems { get; set; }
        public IList<PerformerDayCapacityInfoDto> PerformerDayInfos { get; set; }
        public IList<ZoneDayInfoDto> ZoneInfos { get; set; }
    }
}
