/*
 * Reports, for a named zone on one date, its quantity and its number of stops.
 */
using System;
using OMS.Domain.Base;

namespace OMS.Schedule.Common.Models
{
    public class ZoneDayInfoModel : NameModel
    {
        public DateTime Date { get; set; }
        public decimal QtyInZone { get; set; }
        public decimal StopsCount { get; set; }
    }
}
