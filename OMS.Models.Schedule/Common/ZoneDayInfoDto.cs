/*
 * Named per-day zone totals: the date, the quantity in the zone and the stop count.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Schedule.Common
{
    public class ZoneDayInfoDto : NameDto
    {
        public DateTime Date { get; set; }
        public decimal QtyInZone { get; set; }
        public decimal StopsCount { get; set; }
    }
}
