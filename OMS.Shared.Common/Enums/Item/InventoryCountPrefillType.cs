/*
 * The first two members take 0 and 1 implicitly, and None is 2.
 */
namespace OMS.Shared.Common.Enums.Item
{
    public enum InventoryCountPrefillType
    {
        ByLocationInTheRequest,
        ByAllItemLocations,
        None = 2,
    }
}
