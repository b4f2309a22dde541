/*
 * Two lists of pallet strings: pallets without orders and pallets without inventories.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletHasOrdersInventoryResult
{
  public IList<string> PalletsWithNoOrders { get; set; }

  public IList<string> PalletsWithNoInventories { get; set; }
}
