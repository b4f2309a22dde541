/*
 * Extends IdsModel with a list of pallet item info load types.
 */
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class LoadPalletItemInfoListModel : IdsModel
{
  public IList<LoadPalletItemInfoType> LoadTypes { get; set; }
}
