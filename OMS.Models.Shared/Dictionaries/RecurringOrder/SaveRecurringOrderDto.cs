/*
 * Payload for saving a recurring order. Unlike RecurringOrderModel, it carries plain, serialized
 * CustomerId and VendorId. It has no nested customer or vendor, no audit fields, and no weekday
 * string beside DaysOfWeek.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.RecurringOrder;

public class SaveRecurringOrderDto : BaseUidDto
{
  public long? BaseOrderId { get; set; }

  public string BaseOrderNumber { get; set; }

  public BusinessObjectType BaseOrderType { get; set; }

  public long? CustomerId { get; set; }

  public long? VendorId { get; set; }

  public string Name { get; set; }

  public RecurringOrderFrequency Frequency { get; set; }

  public IList<CustomDayOfWeek> DaysOfWeek { get; set; }

  public RecurringMonthDayType MonthDayType { get; set; }

  public int MonthDay { get; set; }

  /// <summary>
  /// StartDate, NextRunDate and StopDate carry SkipUtcConversion, as in RecurringOrderModel.
  /// </summary>
  [SkipUtcConversion]
  public DateTime? StartDate { get; set; }

  [SkipUtcConversion]
  public DateTime? NextRunDate { get; set; }

  [SkipUtcConversion]
  public DateTime? StopDate { get; set; }

  public TimeSpan? TimeOfDay { get; set; }

  public RecurringOrderBehavior Behavior { get; set; }

  public bool IsActive { get; set; }
}
