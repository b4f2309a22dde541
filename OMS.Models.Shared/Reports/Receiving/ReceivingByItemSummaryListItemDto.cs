/*
 * Describes one item row of the receiving-by-item summary report. Related purchase orders, slts
 * and vendors arrive as id strings and id lists that are hidden from JSON, while the NameDto lists
 * beside them are what gets serialized. Nothing in this class builds those lists from the ids, so
 * the code that fills a row must do it. Quantities and amounts are nullable, so a missing value
 * stays null rather than becoming zero.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.Receiving
{
    public class ReceivingByItemSummaryListItemDto : NameDto
    {
        public string? ItemDescription { get; set; }
        public string? UomAbbreviation { get; set; }

        [JsonIgnore]
        public string? POIdsStr { get; set; }
        [JsonIgnore]
        public IList<long>? POIds { get; set; }
        [JsonIgnore]
        public string? SltIdsStr { get; set; }
        [JsonIgnore]
        public IList<long>? SltIds { get; set; }
        /// <summary>
        /// PurchaseOrderDates and PurchaseOrderStatuses are declared non-nullable, but no
        /// constructor or initializer sets them, so like the other lists they start as null.
        /// </summary>
        public IList<NameDto> PurchaseOrderDates { get; set; }
        public IList<NameDto>? PurchaseOrders { get; set; }
        public IList<NameDto>? Slts { get; set; }
        public IList<NameDto>? VendorPoNumbers { get; set; }
        public IList<NameDto>? ExpectedDates { get; set; }
        public IList<NameDto> PurchaseOrderStatuses { get; set; }

        [JsonIgnore]
        public string? VendorIdsStr { get; set; }
        [JsonIgnore]
        public IList<long>? VendorIds { get; set; }
        public IList<NameDto>? Vendors { get; set; }

        public decimal? QtyOnPurchaseOrder { get; set; } // Ordered and confirmed Quantiy in The PO for this item
        public decimal? OpenQty { get; set; }
        public decimal? PurchaseOrderAmount { get; set; }
        public decimal? POOpenAmount { get; set; }
        public decimal? ReceivedAmount { get; set; } // Through slt related to PO
        public decimal? ReceivedQty { get; set; }

        public decimal? QtyReturnedFromVendor { get; set; }
        public decimal? AmountReturnedFromVendor { get; set; }
        public decimal? SoldQty { get; set; }
        public decimal? AvailableInStockQty { get; set; }
        public decimal? AllocatedQty { get; set; }
        public decimal? RequestedQty { get; set; }

        public decimal? LandedCost { get; set; }
        public decimal? TotalCostInStock { get; set; } // Available quantity
        public decimal? TotalAmountInStock { get; set; } // Available quantity
    }
}
