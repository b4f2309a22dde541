/*
 * Footer of the production line lifecycle view; holds only the production warehouse.
 */
namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemProductionLineAllocationLifecycleFooter
    {
        public string ProductionWarehouse { get; set; }
    }
}
