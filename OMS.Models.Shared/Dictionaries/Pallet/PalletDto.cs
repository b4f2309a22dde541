/*
 * Pallet details: status, an optional freight packing type, and warehouse, inventory location and
 * package data. Each of the three is given both as an id and as a nested DTO. The package id is
 * kept out of JSON, so clients see only the nested Package.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletDto : NameDto
{
  public PalletStatus Status { get; set; }

  public FreightPackingType? Type { get; set; }

  public long? InventoryLocationId { get; set; }

  public InventoryLocationListDto InventoryLocation { get; set; }

  public long? WarehouseId { get; set; }

  public string Barcode { get; set; }

  public WarehouseDto Warehouse { get; set; }

  [JsonIgnore]
  public long? PackageItemId { get; set; }

  public PackageItemDto Package { get; set; }
}
