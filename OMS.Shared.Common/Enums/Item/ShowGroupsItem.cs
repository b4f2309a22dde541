/*
 * Three choices for showing a group's header, its items, or both.
 */
namespace OMS.Shared.Common.Enums.Item
{
    public enum ShowGroupsItem
    {
        OnlyHeader = 0,
        HeaderAndItems = 1,
        OnlyItems = 2
    }
}
