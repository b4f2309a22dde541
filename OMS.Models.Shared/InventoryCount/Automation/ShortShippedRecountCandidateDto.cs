/*
 * Describes an item in a warehouse, with an optional location, that may need a recount after a
 * short shipment: the fulfilment delta, linked request and sale order line, expected and fulfilled
 * quantities, reason, flags for an existing open short-shipped row, another open count or an
 * unresolved location, and item and location names.
 */
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.InventoryCount.Automation;

public class ShortShippedRecountCandidateDto
{
    public long ItemId { get; set; }

    public long WarehouseId { get; set; }

    public long? InventoryLocationId { get; set; }

    public decimal FulfilmentDelta { get; set; }

    public long? RequestId { get; set; }

    public long? SaleOrderId { get; set; }

    public long? SaleOrderItemId { get; set; }

    public decimal? ExpectedQty { get; set; }

    public decimal? FulfilledQty { get; set; }

    public InventoryCountRequestReason Reason { get; set; }

    public bool AlreadyOnOpenShortShipped { get; set; }

    public long? ExistingShortShippedOrderItemId { get; set; }

    public bool OtherOpenCountExists { get; set; }

    public string OtherOpenCountNumber { get; set; }

    public bool LocationUnresolved { get; set; }

    public string LocationName { get; set; }

    public string ItemNumber { get; set; }

    public string ItemName { get; set; }
}
