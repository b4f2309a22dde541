/*
 * Search filter for recurring orders by name, source order number, customer and vendor, on top of
 * BaseFilter.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Dictionaries.RecurringOrder;

public class RecurringOrderFilter : BaseFilter
{
  public string Name { get; set; }

  public string SourceOrderNumber { get; set; }

  public long? CustomerId { get; set; }

  public long? VendorId { get; set; }
}
