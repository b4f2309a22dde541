/*
 * Named quantity row from NameQtyDto, with a unit of measure name added.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletItemModel : NameQtyDto
{
  public string UnitOfMeasure { get; set; }
}
