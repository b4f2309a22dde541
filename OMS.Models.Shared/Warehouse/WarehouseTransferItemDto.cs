using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using OMS.Models.Shared.Base;


namespace OMS.Models.Shared.Warehouse;

/// <summary>
/// One item line of a stock transfer between warehouses, with quantities taken from the source
/// warehouse.
/// </summary>
public class WarehouseTransferItemDto
{
    public long ItemId { get; set; }
    /// <summary>
    /// Nullable, unlike ToId, so a line can exist without a source warehouse.
    /// </summary>
    public long? FromId { get; set; }
    public long ToId { get; set; }
    public decimal TransferQty { get; set; }
    public decimal AvailableQty { get; set; }
    public decimal AvailableFromQty { get; set; }
    public UnitOfMeasureDto UnitOfMeasure { get; set; }
    public bool POReq { get; set; }
    /// <summary>
    /// Requested purchase order quantity; POReq marks whether one is needed.
    /// </summary>
    public decimal? PORequest { get; set; }
    public long? OriginalOrderId { get; set; }
    public BusinessObjectType OriginalOrderType { get; set; }
    /// <summary>
    /// Suggested stock dates used when the transfer quantity is split across dates.
    /// </summary>
    public List<SuggestStockDateRequestItemModel> SplitDates { get; set; }

    /// <summary>
    /// The quantity suggested for purchase.
    /// </summary>
    public decimal Qty { get; set; }

    /// <summary>
    /// The suggested quantity split by carton; null when the item is not packed in cartons.
    /// </summary>
    public IList<WarehouseTransferCartonQtyDto> QtyByCartons { get; set; }

    public long ItemMasterId { get; set; }
    public long VendorId { get; set; }
    public NameDto Vendor { get; set; }
    public long? UomId { get; set; }
    public decimal? RequestedQty { get; set; }
    public decimal? QtyForShipping { get; set; }
    public int? ExpirationInDays { get; set; }
    public string LotCode { get; set; }
    public NameDto DestinationStorageBin { get; set; }
    public NameDescriptionDto Bin { get; set; }
    public WarehouseTransferManufacturerDto Manufacturer { get; set; }

    /// <summary>
    /// The purchase request line the suggestion comes from.
    /// </summary>
    public WarehouseTransferLineItemDto LineItem { get; set; }

    public WarehouseTransferItemInfoDto Item { get; set; }

    public WarehouseTransferAdditionalInfoDto AdditionalInfo { get; set; }

    /// <summary>
    /// The quantity available for the line in its unit of measure and bin.
    /// </summary>
    public decimal AvailableQtyWithUomAndBin() => AvailableQty;

    /// <summary>
    /// The line as a purchase suggestion: the item, the suggested quantity and its unit.
    /// </summary>
    public WarehouseTransferPoResponseDto ToPoResponse() => new()
    {
        ItemId = ItemId,
        Qty = Qty,
        UnitOfMeasure = UnitOfMeasure
    };
}
