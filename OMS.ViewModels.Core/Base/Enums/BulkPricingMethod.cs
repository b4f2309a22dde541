/*
 * Bulk pricing methods, each with a Description for display text. They are numbered 0 to 5 by
 * declaration order, so reordering the members changes their numbers.
 */
using System.ComponentModel;

namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BulkPricingMethod
    {
        [Description("Cost + Markup")]
        CostPlusMarkup,
        [Description("Cost + Landed Cost + Markup")]
        CostPlusLandedCostPlusMarkup,
        [Description("MSRP Discount")]
        MSRPDiscount,
        [Description("Copy Current Price to Rate")]
        CopyCurrentPriceToRate,
        [Description("Add %")]
        AddPercent,
        [Description("Deduct %")]
        DeductPercent,

    }
}
