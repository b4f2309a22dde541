/*
 * Decides whether a discount applies at the current UTC time, from an optional date window on the
 * model. The discount is returned when it is set and the window is either fully unset or fully set
 * and contains now; a null model, a null discount or any other window gives null.
 */
using System;
using OMS.Shared.Common.Discount.Interfaces.Models;

namespace OMS.Shared.Common.Extensions
{
    public static class DiscountExtension
    {
        /// <summary>
        /// Returns the discount which needs to be applied
        /// based on the discount dates
        /// </summary>
        public static decimal? GetDiscountByRange(this IDiscountDateRangeModel discountModel)
        {
            if (discountModel == null || discountModel.Discount == null)
                return default;

            if (discountModel.DiscountPriceFrom == null && discountModel.DiscountPriceTo == null)
            {
                return discountModel.Discount;
            }

            var currentDate = DateTime.UtcNow;

            // A half-set window (only From or only To) returns null. Both bounds are inclusive.
            if (discountModel.DiscountPriceFrom != null && (currentDate >= discountModel.DiscountPriceFrom))
            {
                if (discountModel.DiscountPriceTo != null && (currentDate <= discountModel.DiscountPriceTo))
                {
                    return discountModel.Discount;
                }
            }

            return default;
        }
    }
}
