/*
 * Combines one date's shipping plan items with the zone figures for that date.
 */
using System;
using System.Collections.Generic;
using OMS.Schedule.Common.Models;

namespace OMS.Schedule.Shipping.Models
{
    public class ShippingPlanSchedulingModel
    {
        public DateTime Date { get; set; }
        public IList<ShippingPlanModel> PlanItems { get; set; }
        public IList<ZoneDayInfoModel> ZoneInfos { get; set; }
    }
}
