/*
 * Collects one date's performer capacity figures and zone figures for production planning.
 */
using System;
using System.Collections.Generic;
using OMS.Schedule.Common.Models;

namespace OMS.Schedule.Production.Models
{
    public class DayProductionPlaningModel
    {
        public DateTime Date { get; set; }
        public IList<PerformerDayCapacityInfoModel> PerformerDayCapacityInfo { get; set; }
        public IList<ZoneDayInfoModel> ZoneDayInfo { get; set; }
    }
}
