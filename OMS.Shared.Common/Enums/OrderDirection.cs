/*
 * Gives a sort direction; Ascending is zero, so it is the default value.
 */
namespace OMS.Shared.Common.Enums
{
    public enum OrderDirection
    {
        Ascending = 0,
        Descending = 1,

    }
}
