/*
 * Request shape for computing a next run date. It carries start and stop dates, frequency,
 * weekdays, month day settings and time of day, and exposes them through
 * IRecurringOrderScheduleData.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers.Interfaces;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.RecurringOrder;

public class CalculateNextRunDateRequestDto : IRecurringOrderScheduleData
{
  [SkipUtcConversion]
  public DateTime? StartDate { get; set; }

  [SkipUtcConversion]
  public DateTime? StopDate { get; set; }

  public RecurringOrderFrequency Frequency { get; set; }

  public IList<CustomDayOfWeek> DaysOfWeek { get; set; }

  public RecurringMonthDayType MonthDayType { get; set; }

  public int MonthDay { get; set; }

  public TimeSpan? TimeOfDay { get; set; }

  /// <summary>
  /// This explicit implementation returns the DaysOfWeek list itself, so a null list stays null.
  /// The member is visible only through the interface.
  /// </summary>
  IEnumerable<CustomDayOfWeek> IRecurringOrderScheduleData.SelectedDaysOfWeek => DaysOfWeek;
}
