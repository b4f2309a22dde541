using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.ViewModels.PurchaseOrder.Edit;

/// <summary>
/// A task linked to the purchase order, as the order's task list holds it.
/// </summary>
public class UserTaskViewModel
{
    public UserTaskViewModel(UserTaskListItemModel model)
    {
        Model = model;
    }

    public UserTaskListItemModel Model { get; }

    public UserTaskStatus Status => Model.Status;
}
