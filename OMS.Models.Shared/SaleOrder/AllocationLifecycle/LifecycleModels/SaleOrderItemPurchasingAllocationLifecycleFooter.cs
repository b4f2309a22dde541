/*
 * Footer of the purchasing lifecycle view: vendor and warehouse names.
 */
namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemPurchasingAllocationLifecycleFooter
    {
        public string VendorName { get; set; }
        public string WarehouseName { get; set; }
    }
}
