/*
 * Customer item history settings: a mode plus a list of carrier ids.
 */
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.SaleRep;

public class SalesRepCustomerItemHistoryConfigurationDto
{
  public SalesRepCustomerItemHistoryMode Mode { get; set; }
  public IList<long> CarrierIds { get; set; }
}
