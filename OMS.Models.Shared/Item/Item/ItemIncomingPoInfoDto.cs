/*
 * Describes one purchase order's incoming quantity and cost for an item at a warehouse. The
 * quantity still expected to reach stock is computed from the ordered, received, requested and
 * request-received amounts and is clamped at zero. ReceivedToStockQty, ToStockQty and Total are
 * computed from the stored values on each read. SLTs starts as an empty list.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item.Item
{
    public class ItemIncomingPoInfoDto : IUnitOfMeasured
    {
        public ItemIncomingPoInfoDto()
        {
            SLTs = new List<NameSltDto>();
        }
        public long? PurchaseOrderId { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public NameDto PurchaseOrder => new NameDto { Id = PurchaseOrderId, Name = PurchaseOrderNumber, BusinessObjectType = BusinessObjectType.PurchaseOrder };
        public IList<NameSltDto> SLTs { get; set; }
        public string Vendor { get; set; }
        public long? WarehouseId { get; set; }
        public string Warehouse { get; set; }
        public decimal Qty { get; set; }
        public decimal ReceivedQty { get; set; }
        public decimal RequestedQty { get; set; }
        public decimal RequestReceivedQty { get; set; }
        /// <summary>
        /// Example: ReceivedQty 4 and RequestReceivedQty 1 give 3; the result can be negative,
        /// because it is not clamped.
        /// </summary>
        public decimal ReceivedToStockQty => ReceivedQty - RequestReceivedQty;
        public decimal ToStockQty => GetIncomingQty();
        public decimal ItemCost { get; set; }
        public decimal? LandedCost { get; set; }
        /// <summary>
        /// LandedCost counts as 0 when null, so Total is never null despite its nullable type; for
        /// example, ItemCost 5 with no landed cost gives 5.
        /// </summary>
        public decimal? Total => ItemCost + (LandedCost ?? 0);
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public string UnitOfMeasureAbbreviation => UnitOfMeasure?.Abbreviation;
        public DateTime? Date { get; set; }
        public bool IsExpectedDate { get; set; }

        public decimal GetIncomingQty()
        {
            // Example: Qty 10, ReceivedQty 4, RequestedQty 3 and RequestReceivedQty 1 give 10 - 4
            // - 3 + 1 = 4; if RequestedQty were 8, the result would be -1 and 0 would be returned.
            var toStock = Qty - ReceivedQty - RequestedQty + RequestReceivedQty;
            return toStock > 0 ? toStock : 0;
        }
    }
}
