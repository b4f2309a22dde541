/*
 * Holds the inputs for a stock suggestion: the suggestion mode, an optional vendor, source and
 * destination warehouses, an optional list of item ids, and the originating order's id, type,
 * number and status.
 */
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using OMS.ViewModels.Core.SuggestStock;

namespace OMS.ViewModels.SuggestPurchaseOrder.Models;

public class SuggestStockInputModel
{
    public SuggestStockMode SuggestStockMode { get; set; }
    public VendorListDto? SelectedVendor { get; set; }
    public WarehouseDto? WarehouseFrom { get; set; }
    public WarehouseDto? WarehouseTo { get; set; }
    public IList<long>? ItemIds { get; set; }
    public long? OrderId { get; set; }
    public BusinessObjectType OrderType { get; set; }
    public string? OrderNumber { get; set; }
    public int OrderStatus { get; set; }
    public bool FilterBySourceOrder { get; set; } = false;
}
