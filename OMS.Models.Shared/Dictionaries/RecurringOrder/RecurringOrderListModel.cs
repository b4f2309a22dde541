/*
 * Row model for recurring order lists: name, customer and vendor names, the source order as id,
 * number and type, frequency, run dates and an active flag.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using System;

namespace OMS.Models.Shared.Dictionaries.RecurringOrder;

public class RecurringOrderListModel : BaseUidDto
{
  public string Name { get; set; }

  public string CustomerName { get; set; }

  public string VendorName { get; set; }

  public long? SourceId { get; set; }

  public string SourceNumber { get; set; }

  public BusinessObjectType SourceType { get; set; }

  public RecurringOrderFrequency Frequency { get; set; }

  /// <summary>
  /// StartDate is required here, while NextRunDate and LastRunDate are nullable. All three are
  /// marked SkipUtcConversion.
  /// </summary>
  [SkipUtcConversion]
  public DateTime StartDate { get; set; }

  [SkipUtcConversion]
  public DateTime? NextRunDate { get; set; }

  [SkipUtcConversion]
  public DateTime? LastRunDate { get; set; }

  public bool IsActive { get; set; }
}
