/*
 * Named pallet order entry: a ship order's id, number and barcode, plus the customer's display
 * name and plain name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletOrderDto : NameDto
{
  public long? ShipOrderId { get; set; }

  public string ShipOrderNumber { get; set; }

  public string ShipOrderBarcode { get; set; }

  public string CustomerDisplayName { get; set; }

  public string CustomerName { get; set; }
}
