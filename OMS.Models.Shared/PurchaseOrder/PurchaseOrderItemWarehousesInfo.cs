/*
 * Ties a quantity and the request ids behind it to a warehouse and a customer; WarehouseId and
 * CustomerId are read from the nested objects and are null when those objects are null.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;

namespace OMS.Models.Shared.PurchaseOrder
{
    public class PurchaseOrderItemWarehousesInfo
    {
        public IList<long> PurchaseOrderRequestIds { get; set; }

        public decimal? Qty { get; set; }

        public NameDto Warehouse { get; set; }

        public long? WarehouseId => Warehouse?.Id;

        public CustomerShortDto Customer { get; set; }

        public long? CustomerId => Customer?.Id;
    }
}
