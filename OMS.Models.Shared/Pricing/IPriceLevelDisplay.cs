/*
 * Display contract with a read-only price level type and a settable name and code.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Pricing
{
    public interface IPriceLevelDisplay
    {
        PriceLevelType PriceLevelType { get; }
        string PriceLevelName { get; set; }
        string PriceLevelCode { get; set; }
    }
}
