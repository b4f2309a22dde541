/*
 * Exposes a task list item's fields read-only for display and derives flags from them; each
 * property reads Model on every access, so nothing is cached.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.UserTask;

public class UserTaskEditListItemViewModel : EditViewModel<UserTaskListItemModel>
{
    public UserTaskEditViewModel ParentViewModel { get; set; }

    public UserTaskEditListItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public string Name => Model.Name;
    public string Description => Model.Description;
    public DateTime? DueDate => Model.DueDate;
    public UserTaskStatus Status => Model.Status;
    public string AssignedUserName => Model.AssignedUserName;
    /// <summary>
    /// A null or empty assigned user name counts as unassigned.
    /// </summary>
    public bool IsAssigned => !string.IsNullOrEmpty(AssignedUserName);
    public bool HasDueDate => DueDate.HasValue;

    /// <summary>
    /// Compares calendar dates only in local time, so a task due at 14:00 is today at 09:00; a null
    /// DueDate compares unequal, giving false.
    /// </summary>
    public bool IsToday => DueDate?.Date == DateTime.Now.Date;

    public bool IsCompleted => Status == UserTaskStatus.Completed;
}
