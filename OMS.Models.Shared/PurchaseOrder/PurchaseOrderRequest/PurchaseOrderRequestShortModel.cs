/*
 * Short view of a purchase order request. It has the inherited name, a quantity, a unit of
 * measure, a warehouse, a customer, an optional sale order item link and a request type.
 */
using Newtonsoft.Json;
using OMS.UnitOfMeasure.Models;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;

public class PurchaseOrderRequestShortModel : NameDto, IUnitOfMeasured, IContainsWarehouse, IUomQty
{
    /// <summary>
    /// Every JsonIgnore id here has a matching object that is serialized (unit of measure,
    /// warehouse, customer); the purchase order item id has none.
    /// </summary>
    [JsonIgnore]
    public long? PurchaseOrderItemId { get; set; }
    public decimal Qty { get; set; }
    [JsonIgnore]
    public long? UnitOfMeasureId { get; set; }
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto? UnitOfMeasure { get; set; }
    [JsonIgnore]
    public long? WarehouseId { get; set; }
    public NameDto? Warehouse { get; set; }
    [JsonIgnore]
    public long? CustomerId { get; set; }
    public CustomerShortDto? Customer { get; set; }
    /// <summary>
    /// Serialized as a raw id, unlike the ids above, which are hidden.
    /// </summary>
    public long? SaleOrderItemId { get; set; }
    public PurchaseOrderRequestType RequestType { get; set; }
}
