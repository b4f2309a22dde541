/*
 * Models for the inventory cost management report. The init model filters by item, warehouses and
 * source number. Each row links the document that added the stock to the document that used it,
 * with cost, quantities and receive date. The row's inventory ids arrive as one string hidden from
 * JSON, and CheckInventoryIds turns that string into the serialized list. The apply-cost model
 * sets one cost on a set of inventory ids. The resolve request pairs ids with a warehouse.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.Inventory;

public class InventoryCostManagementReportInitModel : BaseReportFilter
{
    public SellingItemModel SelectedItem { get; set; }
    public IList<WarehouseDto> Warehouses { get; set; }
    public string UsedBySourceNumber { get; set; }
}

public class InventoryCostManagementItemDto : NameDescriptionDto
{
    public long AddedBySourceId { get; set; }
    public string AddedBySourceNumber { get; set; }
    public BusinessObjectType AddedBySourceType { get; set; }

    public long UsedBySourceId { get; set; }
    public string UsedBySourceNumber { get; set; }
    public BusinessObjectType UsedBySourceType { get; set; }

    public decimal? Cost { get; set; }
    public decimal? StockQty { get; set; }
    public decimal? AdjustQty { get; set; }
    public string Warehouse { get; set; }
    public IList<long> InventoryIds { get; set; }
    /// <summary>
    /// The raw semicolon-separated id string; it stays out of JSON and is only read by
    /// CheckInventoryIds.
    /// </summary>
    [JsonIgnore]
    public string InventoryIdsString { get; set; }
    public DateTime? ReceiveDate { get; set; }
    public long RowNumber { get; set; }

    /// <summary>
    /// Splits InventoryIdsString on ';', converts each part to long and drops duplicates. Example:
    /// "5;7;5" gives [5, 7]. A null, empty or whitespace string leaves InventoryIds as it was,
    /// which may be null. An empty part, as in "5;" or "5;;7", or any non-numeric part makes
    /// Convert.ToInt64 throw FormatException.
    /// </summary>
    public void CheckInventoryIds()
    {
        if (string.IsNullOrWhiteSpace(InventoryIdsString))
        {
            return;
        }
        InventoryIds = InventoryIdsString.Split(';').Select(x => Convert.ToInt64(x)).Distinct().ToList();
    }
}

/// <summary>
/// Applies the single Cost to every listed inventory id.
/// </summary>
public class InventoryCostManagementApplyCostModel
{
    public IList<long> InventoryIds { get; set; }
    public decimal Cost { get; set; }
}

public class ResolveNegativeInventoriesByWarehouseRequest : IdsModel
{
    public long WarehouseId { get; set; }
}
