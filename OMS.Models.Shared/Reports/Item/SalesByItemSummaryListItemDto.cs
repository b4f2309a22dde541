/*
 * One row of the sales by item summary report; it extends NameDto and implements IUnitOfMeasured.
 * A row carries descriptive fields, quantities, sales, cost and margin figures, and grouping by
 * class, brand, category and department. It also carries links to the sale orders, invoices and
 * customer credits behind it. Several links come in pairs: a JsonIgnore string and a serialized
 * list. Only the list form of each pair appears in Newtonsoft JSON output.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Reports.Item
{
    public class SalesByItemSummaryListItemDto : NameDto, IUnitOfMeasured
    {
        public string Area { get; set; }
        
        public string GroupName { get; set; }

        public string SKU { get; set; }

        public string Description { get; set; }

        public string ColorNames { get; set; }

        public string SizeNames { get; set; }

        /// <summary>
        /// SoldQty, ReturnQty and AvailableStock are nullable. TotalSales, PercentOfSales,
        /// AvgPrice, TotalCost, Markup and Cost are not nullable and read 0 when never set.
        /// </summary>
        public decimal? SoldQty { get; set; }

        public decimal? ReturnQty { get; set; }

        public decimal? AvailableStock { get; set; }

        public decimal TotalSales { get; set; }

        public decimal PercentOfSales { get; set; }

        public decimal AvgPrice { get; set; }

        public decimal TotalCost { get; set; }

        public decimal Markup { get; set; }

        public decimal Cost { get; set; }

        public decimal? AvgLandedCost { get; set; }

        public decimal? LandedCost { get; set; }

        public decimal? TotalCOGS { get; set; }

        public decimal AvgCOGS { get; set; }

        public decimal? GrossMargin { get; set; }

        public decimal? GrossMarginPercent { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal TotalAmount { get; set; }

        /// <summary>
        /// The channel shipping charge, GrandTotal, channel commission and channel shipping cost
        /// are nullable, while FreightCharge is a plain decimal.
        /// </summary>
        public decimal? TotalChannelShippingCharge { get; set; }

        public decimal? GrandTotal { get; set; }

        public decimal? TotalChannelCommission { get; set; }

        public decimal? TotalChannelShippingCost { get; set; }

        public decimal FreightCharge { get; set; }

        public decimal? OtherCost { get; set; }

        public decimal? TotalPieces { get; set; }

        /// <summary>
        /// Grouping is held as NameDto lists, id lists and flat strings. The name strings use a
        /// Names suffix without Str, unlike ItemSoldHistoryListItemDto.
        /// </summary>
        public List<NameDto> ItemClasses { get; set; }

        public List<NameDto> Brands { get; set; }

        public List<NameDto> Categories { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> ClassIds { get; set; }

        public string BrandIdsStr { get; set; }

        public string BrandNames { get; set; }

        public string CategoryIdsStr { get; set; }

        public string CategoryNames { get; set; }

        public string ClassIdsStr { get; set; }

        public string ClassNames { get; set; }
        
        public long? DepartmentId { get; set; }
        
        public string DepartmentName { get; set; }
        
        /// <summary>
        /// UnitOfMeasureId and the UnitOfMeasure object are separate properties, and nothing in
        /// this class keeps them in step.
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// JsonIgnore keeps these id and name strings out of Newtonsoft JSON. The serialized Orders
        /// list sits beside them, but nothing in this class builds one from the other.
        /// </summary>
        [JsonIgnore]
        public string SaleOrderIdsString { get; set; }

        [JsonIgnore]
        public string SaleOrderNamesString { get; set; }
        
        [JsonIgnore]
        public string InvoiceIdsString { get; set; }

        [JsonIgnore]
        public string InvoiceNamesString { get; set; }

        [JsonIgnore]
        public string CustomerCreditIdsString { get; set; }

        [JsonIgnore]
        public string CustomerCreditNamesString { get; set; }

        public IList<NameDto> Orders { get; set; }
        
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// SaleOrderItemIdsStr is not serialized, while SaleOrderItemIds is. The customer credit
        /// pair below follows the same pattern.
        /// </summary>
        [JsonIgnore]
        public string SaleOrderItemIdsStr { get; set; }
        
        public IList<long> SaleOrderItemIds { get; set; }
        
        [JsonIgnore]
        public string CustomerCreditItemIdsStr { get; set; }
        
        public IList<long> CustomerCreditItemIds { get; set; }
        
        public bool ReturnFromEcp { get; set; }
        
        public decimal? QtyToOrder { get; set; }
        
        /// <summary>
        /// OrderItemIdsJSON is hidden from JSON output. OrderItemIds holds CommissionOrderKey
        /// values and is written.
        /// </summary>
        [JsonIgnore]
        public string OrderItemIdsJSON { get; set; }

        public IList<CommissionOrderKey> OrderItemIds { get; set; }
        
        /// <summary>
        /// Commission is ignored in both serialization and deserialization, so it is null on any
        /// row read back from JSON.
        /// </summary>
        [JsonIgnore]
        public decimal? Commission { get; set; }
    }
}
