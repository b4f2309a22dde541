/*
 * One item line on a pallet: nullable quantity, item and unit of measure, and related transfer
 * request ids.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletItemInfoModel : NameDescriptionDto
{
  public decimal? Qty { get; set; }

  public long? ItemId { get; set; }

  public long? UnitOfMeasureId { get; set; }

  public string UnitOfMeasure { get; set; }

  /// <summary>
  /// Kept out of JSON, so only the TransferRequestIds list is serialized. Nothing here converts
  /// between the two.
  /// </summary>
  [JsonIgnore]
  public string TransferRequestIdsStr { get; set; }

  public IList<long> TransferRequestIds { get; set; }
}
