/*
 * Row model for pallet lists: location, warehouse, status, quantities, and the ship orders, item
 * receipts, transfer orders, work orders and notes linked to a pallet. Several id and name strings
 * sit beside the serialized lists but are kept out of JSON. BuildTransferOrderInfo condenses the
 * transfer orders into one display string. It reads TransferOrders, so it must run after that list
 * is filled.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Notes;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletListDto : NameDto, ITargetNotes
{
  /// <summary>
  /// Only ShipOrders and TransferOrders start as empty lists. ItemReceipts, WorkOrders and Notes
  /// stay null until they are set.
  /// </summary>
  public PalletListDto()
  {
    ShipOrders = new List<NameDto>();
    TransferOrders = new List<PalletTransferInfoDto>();
  }

  public string InventoryLocationName { get; set; }

  public long InventoryLocationId { get; set; }

  public string WarehouseName { get; set; }

  public long WarehouseId { get; set; }

  public string Barcode { get; set; }

  /// <summary>
  /// The pallet's number as its barcode carries it.
  /// </summary>
  [Newtonsoft.Json.JsonIgnore]
  public string Number => Barcode;

  public PalletStatus Status { get; set; }

  public FreightPackingType Type { get; set; }

  public DateTime CreateDate { get; set; }

  public string TransferOrderInfo { get; set; }
  
  /// <summary>
  /// These four strings are excluded from JSON. Clients receive only the ShipOrders and
  /// ItemReceipts lists, and nothing in this class builds those lists from the strings.
  /// </summary>
  [JsonIgnore]
  public string ShipOrderIdsString { get; set; }

  [JsonIgnore]
  public string ShipOrderNamesString { get; set; }
  
  [JsonIgnore]
  public string ItemReceiptIdsString { get; set; }
  
  [JsonIgnore]
  public string ItemReceiptNamesString { get; set; }
  
  public decimal? InStockQty { get; set; }

  public decimal? AvailableQty { get; set; }

  public long? TransferRequestId { get; set; }

  public IList<NameDto> ShipOrders { get; set; }

  public IList<PalletItemReceiptInfoDto> ItemReceipts { get; set; }

  public IList<PalletTransferInfoDto> TransferOrders { get; set; }

  public IList<PalletWorkOrderInfoDto> WorkOrders { get; set; }
  
  public IList<OrderNoteDto> Notes { get; set; }

  [JsonIgnore]
  public long? PackageItemId { get; set; }

  /// <summary>
  /// Whether the pallet is deleted.
  /// </summary>
  public bool? Deleted { get; set; }

  /// <summary>
  /// When the pallet was received into inventory; null while it is not.
  /// </summary>
  public DateTime? ReceivedDate { get; set; }

  /// <summary>
  /// Whether the pallet is open, so lines can still be packed on it.
  /// </summary>
  public bool IsOpenPallet { get; set; }
  
  /// <summary>
  /// Fills TransferOrderInfo from the first transfer order only, joining its name, ref number and
  /// warehouse-to name with single spaces. A null or empty TransferOrders list returns early and
  /// leaves any earlier value untouched. A null part becomes an empty string. For example, name
  /// TO-7, no ref number and warehouse Main give "TO-7  Main" with two spaces.
  /// </summary>
  public void BuildTransferOrderInfo()
  {
    if (TransferOrders == null || !TransferOrders.Any())
    {
      return;
    }

    // The ?. copes with a null first element. In that case all three parts are null and the result
    // is two spaces.
    var transferOrderName = TransferOrders.FirstOrDefault()?.Name;

    var transferOrderRefNumber = TransferOrders.FirstOrDefault()?.RefNumber;

    var transferOrderWarehouseToName = TransferOrders.FirstOrDefault()?.WarehouseToName;

    TransferOrderInfo = $"{transferOrderName} {transferOrderRefNumber} {transferOrderWarehouseToName}";
  }
}
