/*
 * Input for one purchase order action. It adds to the inherited order and item ids and statuses
 * the action, original and new quantity, request ids, display texts, next step and drop ship flag.
 * It also carries the warehouse, unit of measure, the settings for orders made from requests, and
 * the customer, selling item, price type, truck type and delivery date. It holds data only.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.UnitOfMeasure.Models;

namespace OMS.Domain.Models.PurchaseOrders;

public class PurchaseOrderActionManagerInputModel : POOrderAndItemStatusInfoModel
{
    public ActionType Action { get; set; }
    public decimal? OriginalQty { get; set; }
    public decimal? Qty { get; set; }
    public IList<long> RequestIds { get; set; }
    public string ActionDisplayName { get; set; }
    public string ItemName { get; set; }
    public string Description { get; set; }
    public ActionsManagerNextAction NextAction { get; set; }
    public bool DropShip { get; set; }
    public WarehouseDto Warehouse { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    /// <summary>
    /// Settings of the purchase order the action creates from requests (read by the request list).
    /// </summary>
    public PurchaseOrderType PoType { get; set; }
    public PurchaseOrderMethod PoMethod { get; set; }
    public IList<long> PoRequestIds { get; set; }
    public bool ReplacementPoSplitByWarehouse { get; set; }
    public bool GroupByCustomer { get; set; }
    public long? SellingItemId { get; set; }
    /// <summary>
    /// Not nullable, so an unset customer reads as 0.
    /// </summary>
    public long CustomerId { get; set; }
    public PurchaseOrderPriceType PurchaseType { get; set; }
    public long? TruckTypeId { get; set; }
    public DateTime? DeliveryDate { get; set; }
}
