/*
 * Footer row of a group: its nullable group id and a hidden flag.
 */
namespace OMS.ViewModels.Core.Groups
{
    public interface IGroupFooterItem
    {
        long? GroupId { get; set; }
        bool IsHidden { get; set; }
    }
}
