/*
 * Result holding one main sales representative and a list of alternates.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.SaleRep;

public class LoadOrderSalesRepsResultModel
{
  public SalesRepresentativeDto SalesRepresentative { get; set; }

  public List<SalesRepresentativeDto> AltSalesReps { get; set; }
}
