/*
 * Holds one row of the customer and sales-rep item detail sales report: customer, sales rep,
 * transaction, item, cost and channel-charge figures, plus id lists and their flattened string
 * forms. The class only holds data. Newtonsoft attributes decide which members reach JSON. Nothing
 * here converts a string column into its matching list, so whoever fills a row must set every form
 * it needs.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Reports.SalesByReports
{
    /// <summary>
    /// Derives from BaseDto and implements IUnitOfMeasured, so the row can be passed wherever that
    /// interface is expected; no member here computes anything.
    /// </summary>
    public class CustomerSalesRepItemDetailListItemDto : BaseDto, IUnitOfMeasured
    {
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerPhoneNumber { get; set; }
        public string CustomerTypeName { get; set; }
        public string CustomerPO { get; set; }
        /// <summary>
        /// Nullable: a row can exist without a sales rep, so readers must check HasValue before
        /// using the id.
        /// </summary>
        public long? SalesRepId { get; set; }
        public string SalesRepName { get; set; }
        public BusinessObjectType TransactionType { get; set; }
        /// <summary>
        /// Money figures in this block are non-nullable, so an unset value reads as 0 and cannot be
        /// told apart from a real zero.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal OpenBalance { get; set; }
        public decimal OrderTotal { get; set; }
        public decimal TotalCommissionAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public DateTime? Date { get; set; }
        public string Number { get; set; }
        public SaleOrderShippingStatus SaleOrderShippingStatus { get; set; }
        public long? WarehouseId { get; set; }
        public string WarehouseName { get; set; }
        public string GroupName { get; set; }
        public string ItemName { get; set; }
        /// <summary>
        /// Item columns from here on are mostly nullable, so a row can carry no item data; treat
        /// null as missing rather than as zero.
        /// </summary>
        public long? ItemId { get; set; }
        public decimal? Qty { get; set; }
        public decimal? ReturnQty { get; set; }
        public decimal? AvailableStock { get; set; }
        public decimal? TotalSales { get; set; }
        public string ItemDescription { get; set; }
        public string ColorNames { get; set; }
        public string SizeNames { get; set; }
        public decimal? ItemRate { get; set; }
        public decimal? ItemAmount { get; set; }
        public long? OrderItemId { get; set; }
        /// <summary>
        /// Item classes, brands and categories each appear as NameDto lists, id lists and Str/Names
        /// strings; these are independent properties that this class does not keep in step.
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
        public decimal AvgCOGS { get; set; }
        /// <summary>
        /// Nullable, unlike AvgCOGS, LandedCost and Cost, so a margin can be absent while those
        /// costs read 0.
        /// </summary>
        public decimal? GrossMargin { get; set; }
        public decimal? GrossMarginPercent { get; set; }
        public decimal LandedCost { get; set; }
        public decimal AvgLandedCost { get; set; }
        public decimal? TotalPieces { get; set; }
        public bool NotTrackableInventoryOrder { get; set; }
        public decimal TotalCost { get; set; }
        public decimal Markup { get; set; }
        public decimal Cost { get; set; }
        public decimal COGS { get; set; }
        public long? UnitOfMeasureId { get; set; }
        public UnitOfMeasureDto UnitOfMeasure { get; set; }
        public decimal ChannelCommission { get; set; }
        public decimal ChannelShippingCharge { get; set; }
        public decimal ChannelShippingCost { get; set; }
        public decimal FreightCharge { get; set; }
        public decimal ChannelOtherCost { get; set; }
        public decimal GrandTotal { get; set; }

        /// <summary>
        /// Members marked JsonIgnore are skipped by Newtonsoft.Json when serializing and
        /// deserializing, so they never reach or come from a JSON client.
        /// </summary>
        [JsonIgnore]
        public string SaleOrderItemIdsStr { get; set; }
        [JsonIgnore]
        public string CustomerCreditItemIdsStr { get; set; }
        [JsonIgnore]
        public decimal? CommissionPercent { get; set; }
        [JsonIgnore]
        public decimal? Commission { get; set; }
        [JsonIgnore]
        public string BillNumber { get; set; }
        /// <summary>
        /// The serialized list forms sit beside the ignored string forms above, so JSON clients see
        /// only the lists.
        /// </summary>
        public IList<long> SaleOrderItemIds { get; set; }
        public IList<long> CustomerCreditItemIds { get; set; }
        public decimal? ExcludedItemSales { get; set; }
        [JsonIgnore]
        public string AltSalesRepIdsString { get; set; }
        [JsonIgnore]
        public string AltSalesRepNamesString { get; set; }
        public IList<NameDto> AltSalesReps { get; set; }
        [JsonIgnore]
        public string OrderItemIdsJSON { get; set; }
        /// <summary>
        /// Serialized as CommissionOrderKey items, while the raw OrderItemIdsJSON text above stays
        /// out of JSON.
        /// </summary>
        public IList<CommissionOrderKey> OrderItemIds { get; set; }
    }
}
