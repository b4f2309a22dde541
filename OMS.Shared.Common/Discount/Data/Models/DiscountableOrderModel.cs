/*
 * Order-level discount data for IDiscountableOrder: discount amount and rate, whether the discount
 * is taxable, and the order subtotal.
 */
using OMS.Shared.Common.Discount.Interfaces.Models.Order;

namespace OMS.Shared.Common.Discount.Data.Models
{
    public class DiscountableOrderModel : IDiscountableOrder
    {
        public decimal? DiscountAmount { get; set; }

        public decimal? DiscountRate { get; set; }

        public bool DiscountTaxable { get; set; }

        public decimal SubTotal { get; set; }
    }
}
