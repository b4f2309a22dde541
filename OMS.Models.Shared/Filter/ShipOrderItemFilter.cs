/*
 * Criteria for ship order item lists: single ids, lists of item, ship order, item type and status
 * values, an order number and an order date range, plus two switches. Lists start as null, as none
 * has an initializer.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ShipOrders;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class ShipOrderItemFilter : BaseFilter
    {
        public long? ItemId { get; set; }
        public long? CustomerId { get; set; }
        public string ItemDescription { get; set; }
        public string CustomerPO { get; set; }
        public long? WarehouseId { get; set; }
        public IList<long> Ids { get; set; }
        public IList<long> ShipOrderIds { get; set; }
        public IList<ItemType> ItemTypes { get; set; }
        public IList<ShipOrderStatus> Statuses { get; set; }
        public string OrderNumber { get; set; }
        /// <summary>
        /// OrderDateFrom and OrderDateTo are separate nullable bounds; RequiredOrderDate is a
        /// switch apart from them and is false by default.
        /// </summary>
        public DateTime? OrderDateFrom { get; set; }
        public DateTime? OrderDateTo { get; set; }
        public bool RequiredOrderDate { get; set; }
        public bool ExcludeNotLandedCostItems { get; set; }
    }
}
