/*
 * Filters lot sales history by item ids, with optional customer and warehouse. The item list
 * starts empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder
{
    public class LotSoldHistoryModel
    {
        public IList<long> ItemIds { get; set; } = new List<long>();
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
    }
}
