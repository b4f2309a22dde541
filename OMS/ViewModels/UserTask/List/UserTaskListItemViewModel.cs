/*
 * Shows one user task row, and most of its properties read straight from Model, so Model must be
 * assigned before they are bound. OpenItemCommand hands the model to the list parent.
 * OpenTaskCommand puts the task id into ViewParams and navigates to the task edit view.
 */
#nullable enable
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Base;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System;

namespace OMS.ViewModels.UserTask.List;

public class UserTaskListItemViewModel : EditViewModel<UserTaskListItemModel>, IBaseListItemModel, IIdModel
{
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Weak reference to the list; if the target is gone or was never set, OpenItem does nothing.
    /// </summary>
    private WeakReferenceEx<UserTaskListViewModel> _parentViewModel;
    
    private long? _resourceId;
    private long? _categoryId;
    private DateTime? _startTime;
    private DateTime? _endTime;
    private bool _allDay;

    public UserTaskListItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager) 
            : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
    }

    public DelegateCommand OpenItemCommand
        => GetCommand<DelegateCommand>(() => OpenItemCommand, OpenItem);

    /// <summary>
    /// The command cannot run for a task whose Status is Completed.
    /// </summary>
    public DelegateCommand OpenTaskCommand
        => GetCommand<DelegateCommand>(() => OpenTaskCommand, OpenTask, () => Status != UserTaskStatus.Completed);

    public UserTaskListViewModel ParentViewModel {
        get => _parentViewModel?.Target; 
        set => _parentViewModel = new WeakReferenceEx<UserTaskListViewModel>(value); 
    }

    public string Name => Model.Name;
    
    public string TaskItemName => Model.TaskItemName;
    
    public string Description => Model.Description;
    
    public DateTime? DueDate => Model.DueDate;
    
    public UserTaskStatus Status => Model.Status;
    
    public UserTaskEntityType EntityType => Model.EntityType;
    
    public string AssignedUserName => Model.AssignedUserName;
    
    /// <summary>
    /// A null or empty user name counts as unassigned.
    /// </summary>
    public bool IsAssigned => !string.IsNullOrEmpty(AssignedUserName);
    
    public bool IsOverdue => Model.IsOverdue;
    
    public bool HasDueDate => DueDate.HasValue;
    
    /// <summary>
    /// Compares only the date part against the local clock, so a task due at 23:30 today is true;
    /// without a due date it is false.
    /// </summary>
    public bool IsToday => DueDate.HasValue && DueDate.Value.Date == DateTime.Now.Date;
    
    public bool IsCompleted => Status == UserTaskStatus.Completed;
    
    public long? Id 
    { 
        get => Model.Id; 
        set => Model.Id = value;
    }
    
    public long? ResourceId => _resourceId;
    public long? CategoryId => _categoryId;
    public DateTime? StartTime => _startTime;
    public DateTime? EndTime => _endTime;
    public bool AllDay => _allDay;

    private void OpenItem()
        => ParentViewModel?.OpenItem(Model);
    
    private void OpenTask()
    {
        // The id is stored under the "Id" key before ShowUserTaskEdit is called, so it is already
        // in ViewParams when navigation starts.
        ViewParams["Id"] = Model.Id;
        _navigationExplorer.ShowUserTaskEdit();
    }
}
