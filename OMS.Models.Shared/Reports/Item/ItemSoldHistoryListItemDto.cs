/*
 * One row of the item sold history report. It carries the item and warehouse, order and return
 * quantities, price and discount columns, cost and margin figures, and the department. Class,
 * brand and category grouping appears in three forms: NameDto lists, id lists, and flat id and
 * name strings.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.Item
{
    public class ItemSoldHistoryListItemDto : BaseDto
    {
        public string Name { get; set; }

        public string UPC { get; set; }

        public string Description { get; set; }

        public string CustomerName { get; set; }

        /// <summary>
        /// Ordered and ReturnQty are nullable. TotalSold, TotalSales, TotalCost, AvgCOGS and Cost
        /// are plain decimals that read 0 when never set.
        /// </summary>
        public decimal? Ordered { get; set; }

        public decimal? ReturnQty { get; set; }

        public string WarehouseName { get; set; }

        public decimal? Rate { get; set; }

        public decimal? SellingPrice { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? Amount { get; set; }

        public long ItemId { get; set; }

        public long? WarehouseId { get; set; }

        public string ManufacturerPartNumber { get; set; }

        public decimal TotalSales { get; set; }

        public decimal TotalSold { get; set; }

        public decimal? TotalChannelShippingCharge { get; set; }

        public decimal TotalCost { get; set; }

        public decimal? TotalCOGS { get; set; }

        public decimal AvgCOGS { get; set; }

        public decimal? AvgLandedCost { get; set; }

        public decimal? LandedCost { get; set; }

        public decimal? TotalChannelCommission { get; set; }

        public decimal? TotalChannelShippingCost { get; set; }

        public decimal? OtherCost { get; set; }

        public decimal Cost { get; set; }

        /// <summary>
        /// Both margin fields are nullable, so a margin that is never set stays null rather than 0.
        /// </summary>
        public decimal? GrossMargin { get; set; }

        public decimal? GrossMarginPercent { get; set; }

        /// <summary>
        /// The NameDto lists, id lists and *Str strings below are independent properties. Nothing
        /// in this class fills one from another.
        /// </summary>
        public List<NameDto> ItemClasses { get; set; }

        public List<NameDto> Brands { get; set; }

        public List<NameDto> Categories { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> ClassIds { get; set; }

        public string BrandIdsStr { get; set; }

        /// <summary>
        /// The name strings here end in NamesStr, unlike the matching BrandNames, CategoryNames and
        /// ClassNames in SalesByItemSummaryListItemDto.
        /// </summary>
        public string BrandNamesStr { get; set; }

        public string CategoryIdsStr { get; set; }

        public string CategoryNamesStr { get; set; }

        public string ItemClassIdsStr { get; set; }

        public string ItemClassNamesStr { get; set; }

        public long? DepartmentId { get; set; }

        public string DepartmentName { get; set; }
    }
}
