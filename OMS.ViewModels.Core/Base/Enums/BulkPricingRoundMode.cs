/*
 * Bulk pricing round modes, numbered 0 (None) to 3 (Charm) in declaration order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BulkPricingRoundMode
    {
        None,
        Cent,
        Step,
        Charm,

    }
}
