/*
 * Computes a restocking fee from item settings and an item amount fixed at construction. Value
 * reads the settings on every call and returns null when the fee is disabled or has no value.
 */
using OMS.Models.Shared.Item;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared
{
    public class RestockingFee
    {
        private readonly ItemSettingsDto _settings;
        private readonly decimal? _itemAmount;

        public RestockingFee(ItemSettingsDto settings, decimal? itemAmount)
        {
            _settings = settings;
            _itemAmount = itemAmount;
        }

        /// <summary>
        /// Percent type returns the stored value as is, so 15 gives 15. Amount type returns
        /// DiscountRate's result for the item amount and fee value. Any other type returns null.
        /// Settings must not be null, or the first check throws.
        /// </summary>
        public decimal? Value()
        {
            if (!_settings.EnableRestockingFee || !_settings.RestockingFeeValue.HasValue)
                return null;

            decimal? percent=null;
            if (_settings.RestockingFeeType == RestockingFeeType.Percent)
                percent = _settings.RestockingFeeValue;

            if (_settings.RestockingFeeType == RestockingFeeType.Amount)
                percent = new DiscountRate(_itemAmount, _settings.RestockingFeeValue.Value).Value();

            return percent;
        }
    }
}
