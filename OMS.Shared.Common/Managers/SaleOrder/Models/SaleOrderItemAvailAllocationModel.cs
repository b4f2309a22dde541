using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Managers.SaleOrder.Models;

/// <summary>
/// Holds the inputs for deciding how a sale order line can be allocated: stock here, stock
/// elsewhere, incoming PO quantity, and the order's rules.
/// </summary>
public class SaleOrderItemAvailAllocationModel
{
  public SaleOrderAllocationManagementAllocationType CurrentAllocationType { get; set; }
  public PointOfSaleProcessingActionType PointOfSaleProcessingActionType { get; set; }
  public SaleOrderItemStatus SaleOrderItemStatus { get; set; }

  /// <summary>
  /// Item was already processed on Sales Order.
  /// </summary>
  public bool IsProcessed { get; set; }

  /// <summary>
  /// Item is for DropShip.
  /// </summary>
  public bool IsDropShip { get; set; }

  /// <summary>
  /// Whether a PO request may be raised for this line.
  /// </summary>
  public bool CanCreatePoRequest { get; set; }

  public ItemType ItemType { get; set; }

  public SaleOrderType SaleOrderType { get; set; }

  /// <summary>
  /// Has Purchase Order (sync existing)?
  /// </summary>
  public bool CanAddInfoExistingPO { get; set; }

  /// <summary>
  /// Whether the current allocation type counts as raised.
  /// </summary>
  public bool IsRaiseAllocationType { get; set; }

  /// <summary>
  /// Quantity on Sale Order.
  /// </summary>
  public decimal QuantityOnSaleOrder { get; set; }

  /// <summary>
  /// Quantity in Stock (current warehouse).
  /// </summary>
  public decimal InStockQty { get; set; }

  /// <summary>
  /// Quantity on PO Request for item and warehouse.
  /// </summary>
  public decimal IncomingPoQty { get; set; }

  /// <summary>
  /// Other Quantity in Stock (different warehouse).
  /// </summary>
  public decimal OtherInStockQty { get; set; }

  /// <summary>
  /// Не разрешать закупки.
  /// </summary>
  public bool DontAllowPurchases { get; set; }

  /// <summary>
  /// item ordered qty was incremented.
  /// </summary>
  public decimal? IncreasedQty { get; set; }

  /// <summary>
  /// Indicates the the user can unreserve inventory on increase quantity
  /// </summary>
  public bool CanUnreserveOnIncrease { get; set; }

  /// <summary>
  /// Indicates if the user can skip allocation
  /// </summary>
  public bool SaleOrderSkipAllocation { get; set; }

  /// <summary>
  /// Indicates if the sale order supports back orders
  /// </summary>
  public bool SaleOrderSupportBackOrder { get; set; }
}
