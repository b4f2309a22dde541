/*
 * Footer of the production allocation lifecycle view; holds only a warehouse name.
 */
namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemProductionAllocationLifecycleFooter
    {
        public string WarehouseName { get; set; }
    }
}
