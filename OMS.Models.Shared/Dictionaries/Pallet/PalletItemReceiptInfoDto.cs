/*
 * Named item receipt reference that carries the receipt's status.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletItemReceiptInfoDto : NameDto
{
  public ItemReceiptStatus Status { get; set; }
}
