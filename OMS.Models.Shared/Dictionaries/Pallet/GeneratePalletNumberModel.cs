/*
 * Input for generating pallet numbers: ship order ids plus an optional warehouse and sub-type.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class GeneratePalletNumberModel
{
  public IList<long> ShipOrderIds { get; set; }

  public long? WarehouseId { get; set; }

  public int? SubType { get; set; }
}
