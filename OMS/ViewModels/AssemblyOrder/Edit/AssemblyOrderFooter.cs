using OMS.Domain.Models.AssemblyOrder;

namespace OMS.ViewModels.AssemblyOrder.Edit;

/// <summary>
/// The line a group's footer row stands on.
/// </summary>
public static class AssemblyOrderFooter
{
    /// <summary>
    /// An empty line of the group's warehouse that belongs to the group, for its footer row.
    /// </summary>
    public static AssemblyOrderItemModel Create(AssemblyOrderItemModel groupItem)
    {
        return new AssemblyOrderItemModel
        {
            GroupId = groupItem.GroupId ?? groupItem.Id,
            WarehouseId = groupItem.WarehouseId,
        };
    }
}
