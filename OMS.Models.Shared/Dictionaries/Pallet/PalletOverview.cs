/*
 * Read models for a pallet overview. Seven small block classes cover header, inventory, received,
 * purchase, customer, production and available data. PalletOverviewDto aggregates production rows,
 * one receipt, allocations and items. PalletOverviewReceiveDto holds its purchase orders as two
 * JSON-ignored strings until BuildPurchaseOrders turns them into a list. Allocation and item rows
 * keep a unit of measure id out of JSON and expose a UnitOfMeasureDto instead.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Dictionaries.Pallet;

#region HeaderBlock

/// <summary>
/// Header summary: pallet number, source type, creation date, one quantity with a unit name, an
/// item count, and one item's name and description.
/// </summary>
public class PalletOverviewHeaderDto
{
  public string PalletNumber { get; set; }

  public PalletSourceType SourceType { get; set; }

  public DateTime CreateDate { get; set; }

  public decimal Qty { get; set; }

  public string UnitOfMeasure { get; set; }

  public int ItemCount { get; set; }

  public string ItemName { get; set; }

  public string ItemDescription { get; set; }
}

#endregion

#region InventoryBlock

/// <summary>
/// Warehouse and inventory location as names only, with no ids.
/// </summary>
public class PalletOverviewInventoryBlock
{
  public string WarehouseName { get; set; }

  public string InventoryLocationName { get; set; }
}

#endregion

#region ReceivedBlock

/// <summary>
/// Receipt details: receive date, item receipt id, number and status, plus the warehouse and
/// location as names.
/// </summary>
public class PalletOverviewReceivedBlock
{
  public DateTime? ReceiveDate { get; set; }

  public long? ItemReceiptId { get; set; }

  public string ItemReceiptNumber { get; set; }

  public string WarehouseName { get; set; }

  public string InventoryLocationName { get; set; }

  public ItemReceiptStatus Status { get; set; }
}

#endregion

#region Purchase Block

/// <summary>
/// Purchase side: purchase orders as NameDto entries, vendor name, receive date, and who received
/// it as text.
/// </summary>
public class PalletOverviewPurchaseBlock
{
  public IList<NameDto> PurchaseOrders { get; set; }

  public string VendorName { get; set; }

  public DateTime? ReceiveDate { get; set; }

  public string ReceivedBy { get; set; }
}

#endregion

#region Customer Block

/// <summary>
/// Customer side: customer name, sale order and ship order ids and numbers, ship order status,
/// requested ship date, and promised and total quantities in one unit name.
/// </summary>
public class PalletOverviewCustomerBlock
{
  public string CustomerName { get; set; }

  public long? SaleOrderId { get; set; }

  public string SaleOrderNumber { get; set; }

  public long? ShipOrderId { get; set; }

  public string ShipOrderNumber { get; set; }

  public ShipOrderStatus? ShipOrderStatus { get; set; }

  public DateTime? RequestedShipDate { get; set; }

  public decimal? PromisedQty { get; set; }

  public decimal? TotalQty { get; set; }

  public string UnitOfMeasure { get; set; }
}

#endregion

#region Production Block

/// <summary>
/// Production side: work order id and number, a date, and the creator as text.
/// </summary>
public class PalletOverviewProductionBlock
{
  public long? WorkOrderId { get; set; }

  public string WorkOrderNumber { get; set; }

  public DateTime? Date { get; set; }

  public string CreatedBy { get; set; }
}

#endregion

#region Available Block

/// <summary>
/// Available and allocated quantities, both non-nullable, under one unit name.
/// </summary>
public class PalletOverviewAvailableBlock
{
  public decimal AvailableQty { get; set; }
  
  public decimal AllocatedQty { get; set; }

  public string UnitOfMeasure { get; set; }
}

#endregion

#region PalletOverview

/// <summary>
/// Aggregate overview: warehouse and location as NameDto, source type, status and creation date,
/// then production rows, one receipt, allocations and items. No list is initialized here, so each
/// stays null unless a caller fills it.
/// </summary>
public class PalletOverviewDto : NameDto
{
  public NameDto Warehouse { get; set; }

  public NameDto InventoryLocation { get; set; }

  public PalletSourceType SourceType { get; set; }
  
  public PalletStatus Status { get; set; }

  public DateTime CreateDate { get; set; }

  public IList<PalletOverviewProductionDto> Production { get; set; }

  public PalletOverviewReceiveDto Receipt { get; set; }

  public IList<PalletOverviewAllocationDto> Allocations { get; set; }

  public IList<PalletOverviewItemDto> Items { get; set; }
}

/// <summary>
/// Production row: work order id and number, plus its creator and creation date.
/// </summary>
public class PalletOverviewProductionDto
{
  public long? WorkOrderId { get; set; }

  public string WorkOrderNumber { get; set; }

  public string CreatedBy { get; set; }

  public DateTime? CreateDate { get; set; }
}

/// <summary>
/// Receipt part of the aggregate. PurchaseOrders stays null until BuildPurchaseOrders runs.
/// </summary>
public class PalletOverviewReceiveDto
{
  public long? ItemReceiptId { get; set; }

  public string ItemReceiptNumber { get; set; }

  public ItemReceiptStatus ItemReceiptStatus { get; set; }

  public DateTime? ReceiveDate { get; set; }

  public long? WarehouseId { get; set; }

  public string WarehouseName { get; set; }

  public long? InventoryLocationId { get; set; }

  public string InventoryLocationName { get; set; }

  /// <summary>
  /// Excluded from JSON. These two strings are the input to BuildPurchaseOrders, which splits them
  /// on semicolons.
  /// </summary>
  [JsonIgnore]
  public string PurchaseOrderIdsString { get; set; }

  [JsonIgnore]
  public string PurchaseOrderNumbersString { get; set; }

  public IList<NameDto> PurchaseOrders { get; set; }
  
  public long? VendorId { get; set; }

  public string VendorName { get; set; }

  public string ReceivedBy { get; set; }

  /// <summary>
  /// Splits both strings on ';' and pairs the pieces by position into NameDto entries, so both must
  /// list the same count in the same order. Extra numbers are ignored. Ids "5;9" with numbers
  /// "PO-5;PO-9" give (5, PO-5) and (9, PO-9). If either string is null or empty, PurchaseOrders
  /// becomes an empty list, so it is never null after the call.
  /// </summary>
  public void BuildPurchaseOrders()
  {
    if (!string.IsNullOrEmpty(PurchaseOrderIdsString) &&
        !string.IsNullOrEmpty(PurchaseOrderNumbersString))
    {
      // Convert.ToInt64 throws FormatException on any segment that is not a whole number,
      // including the empty segment in "5;;9".
      var purchaseOrderIds = PurchaseOrderIdsString.Split(";").Select(x => Convert.ToInt64(x)).ToArray();

      var purchaseOrderNumbers = PurchaseOrderNumbersString.Split(";").ToList();

      var purchaseOrders = new List<NameDto>();

      // The loop runs over the ids, so the id count decides how many entries are built.
      for (var i = 0; i < purchaseOrderIds.Length; i++)
      {
        purchaseOrders.Add(new NameDto(purchaseOrderIds[i], purchaseOrderNumbers[i]));
      }

      PurchaseOrders = purchaseOrders;

      return;
    }

    PurchaseOrders = new List<NameDto>();
  }
}

#endregion

#region Allocation

/// <summary>
/// Allocation row: customer, a target given by id, number and BusinessObjectType, ship order
/// details and dates, the item, and allocated, shipped and free quantities with a status. Nothing
/// here derives one quantity from another.
/// </summary>
public class PalletOverviewAllocationDto: IUomPalletOverviewAllocation
{
  public long? CustomerId { get; set; }

  public string CustomerName { get; set; }

  public string WarehouseToName { get; set; }

  public long? TargetId { get; set; }

  public string TargetNumber { get; set; }

  public BusinessObjectType TargetType { get; set; }

  public long? ShipOrderId { get; set; }

  public string ShipOrderNumber { get; set; }

  public ShipOrderStatus ShipOrderStatus { get; set; }

  public string ShipToAddress { get; set; }

  public DateTime? RequestedShipDate { get; set; }

  public DateTime? ScheduledShipDate { get; set; }

  public long? ItemId { get; set; }

  public string ItemName { get; set; }

  public string ItemDescription { get; set; }

  public decimal AllocatedQty { get; set; }

  public decimal ShippedQty { get; set; }

  public decimal FreeQty { get; set; }
  
  /// <summary>
  /// Excluded from JSON. Clients receive the UnitOfMeasure DTO, which this class does not fill
  /// itself.
  /// </summary>
  [JsonIgnore]
  public long? UnitOfMeasureId { get; set; }

  public UnitOfMeasureDto UnitOfMeasure { get; set; }
  
  public PalletAllocationStatus Status { get; set; }
}

#endregion

#region Item

/// <summary>
/// Item line with its own ItemDescription next to the inherited name and description, plus barcode,
/// manufacturer part number and quantity.
/// </summary>
public class PalletOverviewItemDto : NameDescriptionDto, IUomPalletOverviewItem
{
  public string ItemDescription { get; set; }

  public string Barcode { get; set; }

  public string ManufacturerPartNumber { get; set; }

  public decimal Qty { get; set; }

  /// <summary>
  /// Follows the same pattern as allocations: the unit id stays out of JSON, and the nested
  /// UnitOfMeasureDto is serialized instead.
  /// </summary>
  [JsonIgnore]
  public long? UnitOfMeasureId { get; set; }

  public UnitOfMeasureDto UnitOfMeasure { get; set; }
}

#endregion
