/*
 * Request for selling items by group ids. It takes nullable customer, warehouse and vendor ids and
 * a unit business object type.
 */
using OMS.UnitOfMeasure.Models.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class LoadSellingItemsByGroupModel
    {
        public IList<long> GroupIds { get; set; }
        public long? CustomerId { get; set; }
        public long? WarehouseId { get; set; }
        public long? VendorId { get; set; }
        public UnitOfMeasureBusinessObjectType? UomType { get; set; }
    }
}
