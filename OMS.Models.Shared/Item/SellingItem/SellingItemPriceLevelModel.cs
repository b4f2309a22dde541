/*
 * One price level of a selling item: its base price, its discount rate and the discounted price
 * that UpdatePriceLevelByDiscount derives from them. DiscountedSalesPrice is stored, not computed,
 * so it is stale until that method runs after SalesPrice or DiscountRate changes.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Enums;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class SellingItemPriceLevelModel : IUomSellingItemPriceLevel, IPriceLevelDisplay
    {
        [JsonIgnore]
        public long? ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public decimal SalesPrice { get; set; }

        public decimal DiscountedSalesPrice { get; set; }

        public decimal? DiscountRate { get; set; }

        public PriceLevelType PriceLevelType { get; set; }

        public string PriceLevelName { get; set; }

        public string PriceLevelCode { get; set; }

        public bool IsPreferred { get; set; }

        /// <summary>
        /// Whether this price is the level's price for a taxable sale; the sale-order line takes
        /// the level whose flag matches the company's tax support.
        /// </summary>
        public bool Taxable { get; set; }

        /// <summary>
        /// Not serialized; true only for the custom price level.
        /// </summary>
        [JsonIgnore]
        public bool IsCustomPrice => this.PriceLevelType == PriceLevelType.PriceLevelCustom;

        public void UpdatePriceLevelByDiscount()
        {
            decimal discount = 0;

            // A null or zero rate means no discount, so the discounted price equals SalesPrice.
            if (!this.DiscountRate.HasValue ||
                this.DiscountRate.GetValueOrDefault() == 0)
            {
                this.DiscountedSalesPrice = this.SalesPrice;
                return;
            }

            // DiscountRate is a percent: SalesPrice 200 at rate 15 gives a discount of 200 × 0.15
            // = 30 and a discounted price of 170.
            discount = this.SalesPrice * (this.DiscountRate.Value / 100);

            this.DiscountedSalesPrice = this.SalesPrice - discount;
        }

        public override string ToString()
        {
            return $"{this.PriceLevelType}; Is Preffered: {this.IsPreferred} {this.SalesPrice}";
        }
    }
}
