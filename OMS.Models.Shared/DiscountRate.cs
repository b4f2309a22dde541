/*
 * Computes a discount as a percentage of an item amount, from two nullable values fixed at
 * construction.
 */
namespace OMS.Models.Shared
{
    public class DiscountRate
    {
        private readonly decimal? _itemAmount;
        private readonly decimal? _discountAmount;

        public DiscountRate(decimal? itemAmount, decimal? discountAmount)
        {
            _itemAmount = itemAmount;
            _discountAmount = discountAmount;
        }

        public decimal? Value()
        {
            if (!_itemAmount.HasValue)
            {
                // With no item amount there is no rate.
                return null;
            }

            if (_itemAmount.Value == 0)
            {
                // A zero item amount returns 0 before the division, so it never divides by zero.
                return 0;
            }

            if (!_discountAmount.HasValue)
            {
                return 0;
            }

            // For example, a discount of 15 on an amount of 60 gives 15*100/60 = 25.
            return _discountAmount.Value*100/_itemAmount.Value;
        }
    }
}
