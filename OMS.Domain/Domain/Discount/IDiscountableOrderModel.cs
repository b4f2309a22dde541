namespace OMS.Shared.Common.Discount.Interfaces.Models.Order
{
    /// <summary>
    /// An order edited in the client that takes order-level discounts (sale order, point of sale,
    /// invoice, customer credit).
    /// </summary>
    public interface IDiscountableOrderModel : IDiscountableOrder
    {
    }
}
