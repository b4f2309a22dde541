/*
 * Request for the price levels of the selling items in Ids. It takes an optional unit business
 * object type, customer and warehouse, plus a return-order flag.
 */
using OMS.UnitOfMeasure.Models.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class LoadSellingItemPriceLevelsModel
    {
        public IList<long> Ids { get; set; }
        public UnitOfMeasureBusinessObjectType? UomType { get; set; }
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public bool ForReturnOrder { get; set; }
    }
}
