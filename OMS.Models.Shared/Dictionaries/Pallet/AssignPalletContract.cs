/*
 * Carries the ship order ids and pallet ids for an assignment. PrintedPalletIds starts as an empty
 * list, not null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class AssignPalletContract
{
  public IList<long> ShipOrderIds { get; set; }

  public IList<long> PalletIds { get; set; }

  public IList<long> PrintedPalletIds { get; set; } = new List<long>();
}
