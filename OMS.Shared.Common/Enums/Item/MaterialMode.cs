/*
 * Five material modes with fixed values 0 to 4, the last being Mixed.
 */
namespace OMS.Shared.Common.Enums.Item
{
    public enum MaterialMode
    {
        LineItemQtyMultiplication = 0,
        CreateSeparateTaskGroupsPerQty = 1,
        SeparateGroupsForEachLineItem = 2,
        SeparateGroupsForSameQty = 3,

        Mixed = 4,
    }
}
