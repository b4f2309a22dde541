/*
 * Small decimal helpers that guard division, plus the drop-ship suffix written by
 * NumberGeneratorHelper.
 */
namespace OMS.Shared.Common.Helpers
{
    public static class NumberHelper
    {
        /// <summary>
        /// The suffix NumberGeneratorHelper appends to drop-ship numbers.
        /// </summary>
        public const string DropShipPostfix = "-DS";

        /// <summary>
        /// Replaces zero with one so the value can serve as a divisor; null stays null.
        /// </summary>
        public static decimal? CheckIfZero(this decimal? value)
        {
            int valueIfZero = 1;

            if (!value.HasValue)
            {
                return null;
            }

            if (value.Value == 0)
            {
                return valueIfZero;
            }

            return value;
        }

        public static decimal CheckIfZero(this decimal value)
        {
            return value == 0 ? 1 : value;
        }

        /// <summary>
        /// A null or zero divisor gives 0 instead of an exception; 10 and 4 give 2.5.
        /// </summary>
        public static decimal DivideIfNotNullOrZero(this decimal aValue, decimal? bValue)
        {
            var divisor = bValue ?? 0;

            if (divisor == 0)
            {
                return 0.0m;
            }

            return aValue / divisor;
        }
    }
}
