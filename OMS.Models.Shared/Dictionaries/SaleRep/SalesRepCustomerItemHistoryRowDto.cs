/*
 * One history row: a mode with at most one carrier id.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Dictionaries.SaleRep;

public class SalesRepCustomerItemHistoryRowDto
{
  public SalesRepCustomerItemHistoryMode Mode { get; set; }
  public long? CarrierId { get; set; }
}
