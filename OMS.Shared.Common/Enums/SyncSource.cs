/*
 * Sources of a synced record; Unknown is 0, the default.
 */
namespace OMS.Shared.Common.Enums
{
    public enum SyncSource
    {
        Unknown = 0,
        OMS,
        QuickBooks
    }
}
