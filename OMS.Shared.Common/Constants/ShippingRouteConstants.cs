/*
 * Holds one prefix string, "RZB-", as a compile-time constant.
 */
namespace OMS.Shared.Common.Constants
{
    public static class ShippingRouteConstants
    {
        public const string ZoneBatchScanPrefix = "RZB-";
    }
}
