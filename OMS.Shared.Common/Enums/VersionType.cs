/*
 * Application kinds a version can belong to, numbered 0 to 5 in declared order.
 */
namespace OMS.Shared.Common.Enums
{
    public enum VersionType
    {
        Client,
        Syncer,
        ClientPointOfSale,
        CallPanel,
        Android,
        Ios
    }
}
