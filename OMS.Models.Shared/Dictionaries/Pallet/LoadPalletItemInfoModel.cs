/*
 * Extends IdsModel with a single pallet item info load type.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class LoadPalletItemInfoModel : IdsModel
{
  public LoadPalletItemInfoType LoadType { get; set; }
}
