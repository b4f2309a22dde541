/*
 * Holds one constant, "CP", as the code string for a custom price level.
 */
namespace OMS.Shared.Common
{
    public static class PriceLevelConstants
    {
        public const string CustomPriceLevelCode = "CP";
    }
}
