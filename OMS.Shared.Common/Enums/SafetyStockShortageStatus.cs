/*
 * Safety stock shortage states; None is 0, then New and Ongoing.
 */
namespace OMS.Shared.Common.Enums
{
    public enum SafetyStockShortageStatus
    {
        None,
        New,
        Ongoing,
    }
}
