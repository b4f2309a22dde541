/*
 * Full recurring order: base order reference, customer and vendor, name, schedule fields,
 * behavior, active flag and audit data. Ids sit beside nested DTOs, and only the DTOs reach JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.RecurringOrder;

public class RecurringOrderModel : BaseUidDto
{
  public long? BaseOrderId { get; set; }

  public string BaseOrderNumber { get; set; }
  public BusinessObjectType BaseOrderType { get; set; }

  /// <summary>
  /// CustomerId and VendorId are kept out of JSON, so clients get the nested Customer and Vendor
  /// DTOs instead.
  /// </summary>
  [JsonIgnore]
  public long? CustomerId { get; set; }
  public CustomerShortDto Customer { get; set; }

  [JsonIgnore]
  public long? VendorId { get; set; }
  public VendorListDto Vendor { get; set; }

  public string Name { get; set; }

  public RecurringOrderFrequency Frequency { get; set; }

  public IList<CustomDayOfWeek> DaysOfWeek { get; set; }

  /// <summary>
  /// A JSON-ignored string next to the serialized DaysOfWeek list. Nothing in this class converts
  /// between the two.
  /// </summary>
  [JsonIgnore]
  public string SelectedDaysOfWeek { get; set; }

  public RecurringMonthDayType MonthDayType { get; set; }

  public int MonthDay { get; set; }

  /// <summary>
  /// The three schedule dates carry SkipUtcConversion, unlike CreateDate and UpdateDate below.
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

  /// <summary>
  /// Audit fields: creation and last update times, with the ids and names of the users involved.
  /// </summary>
  public DateTime CreateDate { get; set; }

  public DateTime? UpdateDate { get; set; }

  public long? CreatedById { get; set; }

  public string CreatedBy { get; set; }

  public long? LastModifiedById { get; set; }

  public string LastModifiedBy { get; set; }
}
