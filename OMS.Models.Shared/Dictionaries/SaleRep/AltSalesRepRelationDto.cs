/*
 * A BaseDto holding a list of alternate sales representatives, for IAltSalesRepRelation.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Interfaces;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.SaleRep;

public class AltSalesRepRelationDto : BaseDto, IAltSalesRepRelation
{
  public List<SalesRepresentativeDto> AltSalesReps { get; set; }
}
