/*
 * Bulk pricing directions, numbered 0 (Nearest) to 2 (Down) by declaration order.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum BulkPricingDirection
    {
        Nearest,
        Up,
        Down,
    }
}
