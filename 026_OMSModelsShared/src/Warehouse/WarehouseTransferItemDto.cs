using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder;
using OMS.UnitOfMeasure.Models;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;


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
}
