/*
 * Wraps a list of pallet item info rows together with an optional load type.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletItemInfoListModel
{
  /// <summary>
  /// Leaves both Items and LoadPalletItemInfoType null.
  /// </summary>
  public PalletItemInfoListModel()
  {
  }

  /// <summary>
  /// Stores the given list reference as it is, without copying it. A null load type stays null.
  /// </summary>
  public PalletItemInfoListModel(IList<PalletItemInfoModel> items, LoadPalletItemInfoType? loadPalletItemInfoType)
  {
    this.Items = items;
    this.LoadPalletItemInfoType = loadPalletItemInfoType;
  }

  public IList<PalletItemInfoModel> Items { get; set; }

  public LoadPalletItemInfoType? LoadPalletItemInfoType { get; set; }
}
