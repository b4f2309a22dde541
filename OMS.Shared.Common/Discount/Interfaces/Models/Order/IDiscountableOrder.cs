/*
 * Adds a settable subtotal to the shared discountable contract for orders.
 */
namespace OMS.Shared.Common.Discount.Interfaces.Models.Order;

public interface IDiscountableOrder : IDiscountable
{
    public decimal SubTotal { get; set; }
}
