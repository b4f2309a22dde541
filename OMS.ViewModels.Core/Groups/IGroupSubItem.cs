/*
 * Row inside a group: group id, hidden flag and a nullable amount ordered in the group.
 */
namespace OMS.ViewModels.Core.Groups
{
    public interface IGroupSubItem
    {
        long? GroupId { get; set; }
        bool IsHidden { get; set; }
        decimal? OrderedInGroup { get; set; }
    }
}
