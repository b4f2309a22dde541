namespace OMS.Shared.Common.Helpers
{
    public interface IUPSServiceCodeHelper
    {                
        /// <summary>
        /// Translates custom codes to UPS carrier's native service codes.
        /// Like translation "03GFP" -> Ground with Freight Pricing to "03"
        /// </summary>
        string ToCarrierServiceCode(string serviceCode);
    }

    public class UPSServiceCodeHelper : IUPSServiceCodeHelper
    {
        public bool IsGroundFreightPricing(string serviceCode)
        {
            return serviceCode == "03GFP";
        }

        /// <summary>
        /// Only the exact, case-sensitive "03GFP" is rewritten. Every other code, null included,
        /// passes through unchanged.
        /// </summary>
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
