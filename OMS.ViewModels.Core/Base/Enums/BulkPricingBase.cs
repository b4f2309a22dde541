/*
 * Values a bulk price change can be based on, each with a Description for display. CasePrice and
 * RateA are pinned at 6 and 7, right after LandedCost at 5.
 */
using System.ComponentModel;

namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BulkPricingBase
    {
        [Description("Cost")]
        Cost,
        [Description("Total Cost")]
        TotalCost,
        [Description("MSRP")]
        MSRP,
        [Description("Current Price")]
        CurrentPrice,
        [Description("Current Rate")]
        CurrentRate,
        [Description("Landed Cost")]
        LandedCost,

        [Description("Case Price")]
        CasePrice = 6,
        [Description("Rate A")]
        RateA = 7,
    }
}
