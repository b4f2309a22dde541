/*
 * Data shapes for bulk price editing. BulkPriceUpdateItemDto carries one item's costs, its A, B
 * and C selling prices and the price level chosen for a customer. From TotalCost it derives a
 * markup ratio for each of the three prices. CustomerItemPricingConflictDto sets one customer's
 * price for an item beside its parent's price and the last recorded price change.
 * GetBulkUpdatePriceItemsFromExcelResultModel wraps a list of item rows with a NotFoundCount. The
 * derived values read only their own object's fields, so they follow any setter at once.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerItem;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Discount.Data.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.UnitOfMeasure.Models;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.Pricing
{
    public class BulkPriceUpdateItemDto: NameDescriptionDto, ICustomerLinkedItem, IPriceLevelDisplay
    {
        public decimal ItemCost { get; set; }

        public decimal? ListCost { get; set; }
        public decimal? ListCostInUom { get; set; }

        public decimal AvgCostInUom { get; set; }

        public decimal ItemCostInUom { get; set; }

        public decimal? LastCost { get; set; }

        public IList<ItemPriceLevelDto> PriceSettings { get; set; }

        public long ItemId { get; set; }

        public long? CustomerLinkedItemId { get; set; }

        public IList<long> ParentIds { get; set; }

        public decimal AvgCost { get; set; }

        public decimal? LandedCost { get; set; }

        public decimal? TotalCost { get; set; }

        public decimal? DiscountPrice { get; set; }

        public DiscountType DiscountPriceType { get; set; }

        public decimal? SellingPriceA { get; set; }

        public decimal? SellingPriceB { get; set; }

        public decimal? SellingPriceC { get; set; }

        public decimal? SelectedPriceLevelSellingPrice { get; set; }

        public long? SelectedCustomerId { get; set; }

        public decimal? SelectedPriceLevelDiscount { get; set; }

        public bool IsParentItem { get; set; }

        public UnitOfMeasureDto? UnitOfMeasure { get; set; }

        public PriceLevelType SelectedPriceLevelType { get; set; }

        public string PriceLevelName { get; set; }

        public string PriceLevelCode { get; set; }

        /// <summary>
        /// Explicit implementation: code that reads the item through IPriceLevelDisplay gets
        /// SelectedPriceLevelType, while the class itself exposes only that name.
        /// </summary>
        PriceLevelType IPriceLevelDisplay.PriceLevelType => this.SelectedPriceLevelType;

        public DateTime? LastUpdateDate { get; set; }

        public long? WarehouseId { get; set; }

        /// <summary>
        /// Markup of price A over TotalCost as a ratio, not multiplied by 100: price 12 on cost 10
        /// gives (12 - 10) / 10 = 0.2. It is null when either value is null.
        /// </summary>
        public decimal? TotalCostPriceADiffPercent
        {
            get
            {
                if (this.SellingPriceA != null && this.TotalCost != null)
                {
                    // A zero TotalCost is replaced by 1 to avoid DivideByZeroException, so the
                    // result is then the price itself: price 5 on cost 0 gives 5.
                    return (this.SellingPriceA.Value - this.TotalCost.Value) / (this.TotalCost.Value != 0 ? this.TotalCost.Value : 1);
                }

                return null;
            }
        }

        /// <summary>
        /// Same computation as the A ratio, for SellingPriceB; the C ratio below follows the same
        /// rule.
        /// </summary>
        public decimal? TotalCostPriceBDiffPercent
        {
            get
            {
                if (this.SellingPriceB != null && this.TotalCost != null)
                {
                    return (this.SellingPriceB.Value - this.TotalCost.Value) / (this.TotalCost.Value != 0 ? this.TotalCost.Value : 1);
                }

                return null;
            }
        }

        public decimal? TotalCostPriceCDiffPercent
        {
            get
            {
                if (this.SellingPriceC != null && this.TotalCost != null)
                {
                    return (this.SellingPriceC.Value - this.TotalCost.Value) / (this.TotalCost.Value != 0 ? this.TotalCost.Value : 1);
                }

                return null;
            }
        }

        public string Barcode { get; set; }
    }

    public class CustomerItemPricingConflictDto
    {
        public long CustomerId { get; set; }
        public long ItemId { get; set; }
        public string CustomerName { get; set; }

        public long? ParentId { get; set; }
        public string ParentName { get; set; }

        public long CustomerLinkedItemId { get; set; }
        public bool IsActiveAssignment { get; set; }
        public PriceLevelType PreferredPriceLevelType { get; set; }
        public DateTime? AssignmentCreateDate { get; set; }

        public PriceLevelType PriceLevelType { get; set; }
        public decimal? SellingPrice { get; set; }
        public decimal? Margin { get; set; }
        public decimal? Discount { get; set; }
        public PriceBase PriceBase { get; set; }
        public DateTime? DiscountPriceFrom { get; set; }
        public DateTime? DiscountPriceTo { get; set; }

        public decimal? ParentSellingPrice { get; set; }
        public decimal? ParentMargin { get; set; }
        public decimal? ParentDiscount { get; set; }
        public long? ParentCustomerId { get; set; }
        public string ParentSourceName { get; set; }

        public decimal? LastHistoryPrice { get; set; }
        public DateTime? LastHistoryDate { get; set; }
        public string LastHistoryUserName { get; set; }

        /// <summary>
        /// True only when a parent exists and has a selling price; ParentMargin and ParentDiscount
        /// play no part.
        /// </summary>
        public bool CanInheritFromParent => this.ParentId != null && this.ParentSellingPrice != null;
    }

    public class GetBulkUpdatePriceItemsFromExcelResultModel
    {
        public IList<BulkPriceUpdateItemDto> Items { get; set; }
        public int NotFoundCount { get; set; }
    }
}
