/*
 * One row of an item's cost history. It holds the order and order-item types, order number and
 * date, vendor, warehouse and location, item cost, quantity and amount, optional landed cost per
 * quantity and in total, and the related SLT orders. It implements IUnitOfMeasured and
 * IItemTransactionCostHistoryListItemUomItem.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using Newtonsoft.Json;

namespace OMS.Models.Shared.Item.TransactionHistory
{
	public class ItemTransactionCostHistoryListItemDto : BaseDto, IUnitOfMeasured, IItemTransactionCostHistoryListItemUomItem
	{
		public BusinessObjectType OrderItemType { get; set; }

		public long OrderId { get; set; }
		public string OrderNumber { get; set; }
		public BusinessObjectType OrderType { get; set; }

		public DateTime OrderDate { get; set; }

		public string VendorName { get; set; }
		public long? WarehouseId { get; set; }
		public string Warehouse { get; set; }
		public string Location { get; set; }

		public long? ItemId { get; set; }
		public string ItemName { get; set; }
		public string ItemDescription { get; set; }
		public decimal ItemCost { get; set; }
		public decimal Qty { get; set; }
        /// <summary>
        /// Newtonsoft skips UnitOfMeasureId, so only the nested UnitOfMeasure is serialized. After
        /// deserialization the id stays null until code sets it.
        /// </summary>
        [JsonIgnore]
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
		public decimal ItemAmount { get; set; }

		public decimal? LandedCostPerQty { get; set; }
		public decimal? LandedCostAmount { get; set; }

		/// <summary>
		/// Gives a short label. For OrderNumber "100" and ItemName "Bolt" it returns "Order: 100,
		/// Item: Bolt". A null part concatenates as empty text, giving for example "Order: , Item:
		/// Bolt".
		/// </summary>
		public override string ToString() => "Order: " + OrderNumber + ", Item: " + ItemName;

		/// <summary>
		/// Starts as an empty list, so it is not null unless it is assigned null.
		/// </summary>
		public IList<NameDto> SltOrders { get; set; } = new List<NameDto>();
	}
}
