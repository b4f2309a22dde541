/*
 * Names a sale order, an item and a warehouse together with their ids, the item type, the customer
 * id and a creation date.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderItemWarehouseDto : BaseDto
{
    public string SaleOrderNumber { get; set; }

    public long ItemId { get; set; }
    public string ItemName { get; set; }
    public ItemType ItemType { get; set; }

    public long WarehouseId { get; set; }
    public long CustomerId { get; set; }
    public string WarehouseName { get; set; }

    public DateTime CreateDate { get; set; }

    /// <summary>
    /// Builds a label such as "SO Number: 1001; Warehouse: Main; Item: Bolt"; a null part prints as
    /// empty text.
    /// </summary>
    public override string ToString()
        => $"SO Number: {SaleOrderNumber}; Warehouse: {WarehouseName}; Item: {ItemName}";
}
