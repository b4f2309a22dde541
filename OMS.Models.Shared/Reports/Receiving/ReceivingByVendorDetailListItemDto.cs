/*
 * Describes one document row of the receiving-by-vendor detail report. It carries the vendor and
 * warehouse; ordered, open, received and returned quantities and amounts; expenses, landed cost
 * and total cost; and the vendor's open balance. As in the by-item summary, purchase order and slt
 * ids come as JSON-hidden strings and id lists. The NameDto lists for dates, orders, slts, vendor
 * PO numbers, expected dates and statuses are serialized instead.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Receiving
{
    public class ReceivingByVendorDetailListItemDto : NumberDto
    {
        public BusinessObjectType OrderType { get; set; }

        [JsonIgnore]
        public string? POIdsStr { get; set; }
        [JsonIgnore]
        public IList<long>? POIds { get; set; }
        [JsonIgnore]
        public string? SltIdsStr { get; set; }
        [JsonIgnore]
        public IList<long>? SltIds { get; set; }
        /// <summary>
        /// Every list here is nullable and has no initializer, so it is null until filled and must
        /// be checked before iterating.
        /// </summary>
        public IList<NameDto>? PurchaseOrderDates { get; set; }
        public IList<NameDto>? PurchaseOrders { get; set; }
        public IList<NameDto>? Slts { get; set; }
        public IList<NameDto>? VendorPoNumbers { get; set; }
        public IList<NameDto>? ExpectedDates { get; set; }
        public IList<NameDto>? PurchaseOrderStatuses { get; set; }

        public long? VendorId { get; set; }
        public string? VendorName { get; set; }
        public decimal? QtyOnPurchaseOrder { get; set; }
        public decimal? OpenOnOrderQty { get; set; }
        public decimal? PurchaseOrderAmount { get; set; }
        public decimal? OpenOnOrderAmount { get; set; }

        public decimal? ReceivedAmount { get; set; } // Through slt related to PO
        public string? ReferenceNumber { get; set; }
        public decimal? ReceivedQty { get; set; }

        public decimal? ReturnQty { get; set; }
        public decimal? ReturnAmount { get; set; }
        public decimal? TotalExpenses { get; set; }
        public decimal? LandedCost { get; set; }
        public decimal? TotalCost { get; set; }

        public long? WarehouseId { get; set; }
        public string? WarehouseName { get; set; }
        public decimal? VendorOpenBalance { get; set; }
    }
}
