/*
 * Same shape as the production calculation input, schedule items, a start date and a scheduling
 * search type, here for shipping.
 */
using OMS.Models.Schedule.Common.Contracts;
using System;
using System.Collections.Generic;
using OMS.Models.Schedule.Common.Enums;

namespace OMS.Models.Schedule.Production.Params
{
    public class CalculateShippingParam
    {
        public IList<ScheduleItemContract> Items { get; set; }
        public DateTime StartDate { get; set; }
        public SchedulingType SearchType { get; set; }
    }
}
