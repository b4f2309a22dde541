/*
 * Seed data for a new purchase order: an optional vendor and warehouse, and a list of item lines.
 */
namespace OMS.Models.Shared.PurchaseOrder.Init;

public class InitNewPurchaseOrderModel
{
    public long? VendorId { get; set; }

    public long? WarehouseId { get; set; }

    /// <summary>
    /// Set to an empty list at creation, so a new instance never has a null list.
    /// </summary>
    public IList<InitNewPurchaseOrderItemModel> ItemsInfo { get; set; } = new List<InitNewPurchaseOrderItemModel>();
}
