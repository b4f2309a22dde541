/*
 * Display strings for the two LTL payment terms, third party and prepaid.
 */
namespace OMS.Shared.Common
{
    public class LtlPaymentTermConstants
    {
        public const string ThirdParty = "3rd Party";
        public const string Prepaid = "Prepaid";
    }
}
