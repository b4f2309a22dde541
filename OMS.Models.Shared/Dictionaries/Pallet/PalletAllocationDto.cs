/*
 * Named allocation row: an allocated quantity tied to one ship order item id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletAllocationDto : NameDto
{
  public decimal AllocatedQty { get; set; }

  public long ShipOrderItemId { get; set; }
}
