/*
 * Contract that classifies UPS service codes and converts them to carrier service codes.
 */
namespace OMS.Shared.Common.Helpers;

public interface IUPSServiceCodeHelper
{
    bool IsGroundFreightPricing(string serviceCode);

    string ToCarrierServiceCode(string serviceCode);
}
