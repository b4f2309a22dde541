/*
 * Carries the scanned items together with the order, location, warehouse and mode flags that a
 * scan panel is opened with.
 */
using OMS.Domain.Models.Item;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;

public class ScanItemsInputModel
{
    public List<ScanItemModel> Items { get; set; }
    public BusinessObjectType EntityType { get; set; }
    public BusinessObjectType OrderType { get; set; }
    public InventoryLocationDto DefaultLocation { get; set; }
    public long OrderId { get; set; }
    public long? WarehouseId { get; set; }
    public bool CanApply { get; set; }
    public bool LocationRequired { get; set; }
    public bool IsVendorMode { get; set; }
    public bool InventoryCountMode { get; set; }
}
