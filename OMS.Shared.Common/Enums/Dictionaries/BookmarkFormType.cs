/*
 * Bookmark form types. CommissionReport is the only value besides the zero default None.
 */
namespace OMS.Shared.Common.Enums.Dictionaries;

public enum BookmarkFormType
{
    None = 0,
    CommissionReport = 1,
}
