/*
 * List item with an id that also records whether it opens or closes its group.
 */
namespace OMS.Shared.Common.Models;

public interface IBaseListGroupItemModel : IBaseListItemModel, IIdModel
{
    bool FirstItemInGroup { get; set; }

    bool LastItemInGroup { get; set; }
}
