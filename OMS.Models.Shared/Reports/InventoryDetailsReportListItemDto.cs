/*
 * Row of the inventory details report: a named item with quantity, stock status and warehouse,
 * plus nullable transfer order fields for origin, destination, id, number and status.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Item;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.Reports;

public class InventoryDetailsReportListItemDto : NameDto
{
    public decimal Qty { get; set; }
    public ItemStockInfoType Status { get; set; }
    public long? WarehouseId { get; set; }
    public string? WarehouseName { get; set; }

    public string? OriginalWarehouseName { get; set; }
    public string? DestinationWarehouseName { get; set; }
    public long? TransferOrderId { get; set; }
    public string? TransferOrderNumber { get; set; }
    /// <summary>
    /// Held as text, unlike the numeric Qty.
    /// </summary>
    public string? ListingQty { get; set; }
    public TransferOrderStatus? TransferStatus { get; set; }
    /// <summary>
    /// Several inventory ids travel in this one string rather than in a list.
    /// </summary>
    public string? InventoryIds { get; set; }
}
