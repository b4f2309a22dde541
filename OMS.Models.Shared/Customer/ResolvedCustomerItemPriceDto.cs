/*
 * Holds a customer-item price as resolved at the time of use: the preferred level, custom sale
 * price, margin and price base, and a discounted price for each of the four levels.
 * CanApplyCustomPrice is true only when the preferred level is the custom one and
 * HasUnresolvedDuplicate is false. A pending duplicate therefore blocks the custom price even when
 * it is preferred.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Customer
{
    /// <summary>
    /// Use-time snapshot of a customer-item price.
    /// </summary>
    public class ResolvedCustomerItemPriceDto
    {
        /// <summary>Numeric PriceLevelType value (A=0, B=1, C=2, Custom=3).</summary>
        public int PreferredPriceLevelType { get; set; }

        public decimal? SalePriceCustom { get; set; }

        public decimal? MarginCustom { get; set; }

        public int? PriceBaseCustom { get; set; }

        public decimal? DiscountSalePriceA { get; set; }

        public decimal? DiscountSalePriceB { get; set; }

        public decimal? DiscountSalePriceC { get; set; }

        public decimal? DiscountSalePriceCustom { get; set; }

        public bool HasUnresolvedDuplicate { get; set; }

        /// <summary>Eligibility flag for "Apply Custom Price" UI affordances.</summary>
        public bool CanApplyCustomPrice =>
            PreferredPriceLevelType == (int)PriceLevelType.PriceLevelCustom && !HasUnresolvedDuplicate;

        /// <summary>
        /// Picks the stored discount price for the given level. Any enum value outside the four
        /// handled ones returns null, just like a level with no discount, so a null result does not
        /// tell the two cases apart.
        /// </summary>
        public decimal? GetDiscountForLevel(PriceLevelType level)
        {
            switch (level)
            {
                case PriceLevelType.PriceLevelA: return DiscountSalePriceA;
                case PriceLevelType.PriceLevelB: return DiscountSalePriceB;
                case PriceLevelType.PriceLevelC: return DiscountSalePriceC;
                case PriceLevelType.PriceLevelCustom: return DiscountSalePriceCustom;
                default: return null;
            }
        }
    }
}
