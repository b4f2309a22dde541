/*
 * Immutable schedule snapshot implementing IRecurringOrderScheduleData. It is built from plain
 * fields, with the selected weekdays passed in as a JSON string.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers.Interfaces;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Dictionaries.RecurringOrder;

public class RecurringOrderScheduleData : IRecurringOrderScheduleData
{
  /// <summary>
  /// Copies each argument into a getter-only property, so the values cannot change after
  /// construction. timeOfDay defaults to null.
  /// </summary>
  public RecurringOrderScheduleData(
    DateTime? startDate,
    DateTime? stopDate,
    RecurringOrderFrequency frequency,
    string selectedDaysOfWeekJson,
    RecurringMonthDayType monthDayType,
    int monthDay,
    TimeSpan? timeOfDay = null)
  {
    this.StartDate = startDate;
    this.StopDate = stopDate;
    this.Frequency = frequency;
    this.MonthDayType = monthDayType;
    this.MonthDay = monthDay;
    this.TimeOfDay = timeOfDay;

    // Null or empty JSON leaves SelectedDaysOfWeek null rather than empty, while "[]" gives an
    // empty list. Malformed JSON makes JsonConvert throw, so the object is not built.
    this.SelectedDaysOfWeek = string.IsNullOrEmpty(selectedDaysOfWeekJson)
        ? null
        : JsonConvert.DeserializeObject<IList<CustomDayOfWeek>>(selectedDaysOfWeekJson);
  }

  public DateTime? StartDate { get; }
  public DateTime? StopDate { get; }
  public RecurringOrderFrequency Frequency { get; }
  public RecurringMonthDayType MonthDayType { get; }
  public int MonthDay { get; }
  public TimeSpan? TimeOfDay { get; }
  public IEnumerable<CustomDayOfWeek> SelectedDaysOfWeek { get; }
}
