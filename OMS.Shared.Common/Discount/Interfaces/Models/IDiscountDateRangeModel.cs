/*
 * Holds a nullable discount value with optional from and to dates around it.
 */
using System;

namespace OMS.Shared.Common.Discount.Interfaces.Models
{
    public interface IDiscountDateRangeModel
    {
        decimal? Discount { get; set; }
        DateTime? DiscountPriceFrom { get; set; }
        DateTime? DiscountPriceTo { get; set; }
    }
}
