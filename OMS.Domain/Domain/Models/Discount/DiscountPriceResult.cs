/*
 * Returns a discount outcome as an amount, a rate and a taxable flag through IDiscountable,
 * together with a Delete flag.
 */
using OMS.Shared.Common.Discount.Interfaces.Models;

namespace OMS.Domain.Models.Discount
{
    public class DiscountPriceResult : IDiscountable
    {
        public bool Delete { get; set; }

        public decimal? DiscountAmount { get; set; }

        public decimal? DiscountRate { get; set; }

        public bool DiscountTaxable { get; set; }
    }
}
