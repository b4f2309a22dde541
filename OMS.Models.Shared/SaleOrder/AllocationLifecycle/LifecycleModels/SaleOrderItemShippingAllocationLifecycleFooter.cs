/*
 * Footer of the shipping lifecycle view: warehouse, carrier and tracking number, each a single
 * string.
 */
namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemShippingAllocationLifecycleFooter
    {
        public string WarehouseName { get; set; }

        public string CarrierName { get; set; }

        public string TrackingNumber { get; set; }


    }

}
