/*
 * Per-zone shipping schedule settings: a time interval, optional truck type and driver given both
 * as ids and as display objects, a stop value, a recurrence with start date, and delivery and
 * never-deliver weekdays.
 */
using System;
using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Zones
{
    public class ShippingScheduleZoneSettingsDto
    {
        public DateTimeInterval Interval { get; set; }

        public long? TruckTypeId { get; set; }
        public NameDto TruckType { get; set; }

        public long? DriverId { get; set; }
        public DriverListDto Driver { get; set; }

        public decimal? Stop { get; set; }

        public int? RecurEvery { get; set; }

        public DateTime? StartDate { get; set; }

        public List<DayOfWeek> Days { get; set; }

        public List<DayOfWeek> NeverDeliverDays { get; set; }

    }
}
