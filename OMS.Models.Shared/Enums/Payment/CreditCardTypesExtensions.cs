using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Enums.Payment
{
    public static class CreditCardTypesExtensions
    {
        /// <summary>
        /// Maps a CreditCardTypes value to the corresponding RefundType.
        /// </summary>
        /// <param name="type">The credit card type to map.</param>
        /// <returns>The corresponding RefundType, or null if the card type does not map to a refund type.</returns>
        public static RefundType? MapToRefundType(this CreditCardTypes type)
        {
            // Keep this mapping and MapToCardType exact inverses of each other.
            return type switch
            {
                CreditCardTypes.MasterCard => RefundType.MasterCard,
                CreditCardTypes.Visa => RefundType.Visa,
                CreditCardTypes.AmericanExpress => RefundType.AmericanExpress,
                CreditCardTypes.Discover => RefundType.Discover,
                CreditCardTypes.Diners => RefundType.Diners,
                CreditCardTypes.Jcb => RefundType.Jcb,
                _ => null,
            };
        }

        /// <summary>
        /// Maps a RefundType value to the corresponding CreditCardTypes.
        /// </summary>
        /// <param name="type">The refund type to map.</param>
        /// <returns>The corresponding CreditCardTypes, or null if the type does not map to a card type.</returns>
        public static CreditCardTypes? MapToCardType(this RefundType type)
        {
            // Refund types that are not cards return null.
            return type switch
            {
                RefundType.AmericanExpress => CreditCardTypes.AmericanExpress,
                RefundType.Discover => CreditCardTypes.Discover,
                RefundType.MasterCard => CreditCardTypes.MasterCard,
                RefundType.Visa => CreditCardTypes.Visa,
                RefundType.Diners => CreditCardTypes.Diners,
                RefundType.Jcb => CreditCardTypes.Jcb,
                _ => null
            };
        }
    }
}
