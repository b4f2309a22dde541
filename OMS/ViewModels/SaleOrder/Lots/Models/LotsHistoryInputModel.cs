/*
 * Holds the item, customer, warehouse and sale order context passed to the lot history view. The
 * constructor starts SaleOrderIds empty, so history rows are split against no orders unless ids
 * are supplied.
 */
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.Lots.Models
{
    public class LotsHistoryInputModel
    {
        public LotsHistoryInputModel()
        {
            SaleOrderIds = new List<long>();
        }

        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public bool CheckOtherStores { get; set; }

        public long? CurrentItemId { get; set; }

        public IList<long> SaleOrderIds { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
