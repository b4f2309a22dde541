/*
 * Footer of the in-stock allocation lifecycle view: vendors, lots and inventory locations, each a
 * single string.
 */
using System.Text.Json.Serialization;

namespace OMS.Models.Shared.SaleOrder.AllocationLifecycle.LifecycleModels
{
    public class SaleOrderItemInStockAllocationLifecycleFooter
    {
        public string Vendors { get; set; }

        public string Lots { get; set; }

        public string InventoryLocations { get; set; }


    }

}
