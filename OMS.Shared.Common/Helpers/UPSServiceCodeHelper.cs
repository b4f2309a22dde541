/*
 * Recognizes the UPS service code "03GFP" and translates it to "03" for the carrier; every other
 * code, including null, passes through unchanged.
 */
namespace OMS.Shared.Common.Helpers
{
    public class UPSServiceCodeHelper : IUPSServiceCodeHelper
    {
        public bool IsGroundFreightPricing(string serviceCode)
        {
            return serviceCode == "03GFP";
        }

        public string ToCarrierServiceCode(string serviceCode)
        {
            if (!IsGroundFreightPricing(serviceCode))
            {
                return serviceCode;
            }

            return "03";
        }
    }
}
