/*
 * Declares an item that can be discounted: it tracks whether a discount is applied, holds a total,
 * and applies a rate with an optional fixed amount through a ref original value.
 */
namespace OMS.Shared.Common.Discount.Interfaces.Models.Item;

public interface IDiscountableItemModel : IDiscountableItem, IDiscountable
{
    public bool IsDiscountApplied { get; set; }

    public decimal? TotalAmount { get; set; }

    public string? DiscountInfo { get; }

    public void ApplyDiscount(decimal rate, ref decimal? original, bool taxable, decimal? discountAmount = null);
}
