/*
 * Two request shapes for adding item receipt items. One carries vendor and warehouse ids with a
 * list of ItemReceiptItemInfo rows. The other describes a single line with a selling item,
 * description, unit count, cost, inventory location and tags.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Notes;
using System.Collections.Generic;

namespace OMS.Models.Shared.ItemReceipt.CreateNewItemReceiptItem;

public class CreateItemReceiptItemsByInfoModel
{
    public long? VendorId { get; set; }
    public long? WarehouseId { get; set; }
    public IList<ExcelModels.ItemReceiptItemInfo> Info { get; set; }
}

public class NewItemReceiptItemModel
{
    public Item.SellingItem.SellingItemModel Item { get; set; }
    public string Description { get; set; }
    public decimal? TotalUnits { get; set; }
    public decimal? ItemCost { get; set; }
    public InventoryLocation.InventoryLocationDto Location { get; set; }
    public string Tags { get; set; }
}
