/*
 * Adds to NameFilter an OnlyOpen switch, an optional WarehouseId and a BrandIds list that starts
 * null.
 */
using OMS.Models.Shared.Base.Filter;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.PurchaseOrder
{
    public class ShortPurchaseOrdersFilter : NameFilter
    {
        public bool OnlyOpen { get; set; }
        public long? WarehouseId { get; set; }
        public IList<long> BrandIds { get; set; }
    }
}
