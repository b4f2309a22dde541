/*
 * Input for creating purchase order items from a list of item infos, with an optional vendor and
 * warehouse.
 */
using OMS.Models.Shared.ExcelModels;

namespace OMS.Models.Shared.PurchaseOrder.CreateNewPurchaseOrderItem;

public class CreatePurchaseOrderItemsByInfoModel
{
	public long? VendorId { get; set; }

	public long? WarehouseId { get; set; }

	public IList<PurchaseOrderItemInfo> Info { get; set; }
}
