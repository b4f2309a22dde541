using System.Collections.Generic;

namespace OMS.Models.Shared
{
    /// <summary>
    /// Request to create the pick order of the given lines of a sale order.
    /// </summary>
    public class CreatePickOrderModel
    {
        public long SaleOrderId { get; set; }

        public IList<long> SaleOrderItemIds { get; set; }

        public string EmailTrackerUID { get; set; }
    }
}
