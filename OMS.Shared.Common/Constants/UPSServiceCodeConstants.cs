/*
 * Holds two service code strings, where GroundFreightPricing extends Ground's "03" with a suffix.
 */
namespace OMS.Shared.Common.Constants
{
    public static class UPSServiceCodeConstants
    {
        public const string Ground = "03";
        public const string GroundFreightPricing = "03GFP";
    }
}
