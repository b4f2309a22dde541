/*
 * Read-only schedule of a recurring order. It holds optional start and stop dates, an optional
 * time of day, a frequency, the selected weekdays, and a month-day rule given by MonthDayType with
 * MonthDay.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;

namespace OMS.Shared.Common.Helpers.Interfaces;

public interface IRecurringOrderScheduleData
{
    DateTime? StartDate { get; }

    DateTime? StopDate { get; }

    RecurringOrderFrequency Frequency { get; }

    IEnumerable<CustomDayOfWeek> SelectedDaysOfWeek { get; }

    RecurringMonthDayType MonthDayType { get; }

    int MonthDay { get; }

    TimeSpan? TimeOfDay { get; }
}
