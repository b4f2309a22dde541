/*
 * Converts a sync price-level type to the matching PriceLevelType, with a companion predicate
 * telling whether that conversion yields a value.
 */
namespace OMS.Shared.Common.Extensions
{
#nullable enable
    using OMS.Shared.Common.Enums;

    public static class SyncBetweenSystemsPriceLevelTypeExtensions
    {
        /// <summary>
        /// Null, and any value other than the four named levels, map to null. The switch matches by
        /// name, not by numeric value.
        /// </summary>
        public static PriceLevelType? ConvertToDefaultPriceLevelType(this SyncBetweenSystemsPriceLevelType? type)
        {
            if (type == null)
            {
                return null;
            }

            switch (type.Value)
            {
                case SyncBetweenSystemsPriceLevelType.PriceLevelA:
                    return PriceLevelType.PriceLevelA;
                case SyncBetweenSystemsPriceLevelType.PriceLevelB:
                    return PriceLevelType.PriceLevelB;
                case SyncBetweenSystemsPriceLevelType.PriceLevelC:
                    return PriceLevelType.PriceLevelC;
                case SyncBetweenSystemsPriceLevelType.PriceLevelCustom:
                    return PriceLevelType.PriceLevelCustom;
                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns true exactly when ConvertToDefaultPriceLevelType returns non-null, so the two
        /// case lists must gain or lose values together.
        /// </summary>
        public static bool CanConvertToDefaultPriceLevelType(this SyncBetweenSystemsPriceLevelType? type)
        {
            if (type == null)
            {
                return false;
            }

            switch (type.Value)
            {
                case SyncBetweenSystemsPriceLevelType.PriceLevelA:
                case SyncBetweenSystemsPriceLevelType.PriceLevelB:
                case SyncBetweenSystemsPriceLevelType.PriceLevelC:
                case SyncBetweenSystemsPriceLevelType.PriceLevelCustom:
                    return true;
                default:
                    return false;
            }
        }
    }
}
