/*
 * Backs a document's user-task panel by reading and writing task counts and the open-task list on
 * a model reached through an accessor. Initialize sets that accessor and Destroy clears it, so
 * model-backed members return early or zero until Initialize runs. Counts come from
 * LoadUserTaskCounts or SetCounts. The open and completed commands fetch tasks for the model's Id
 * and entity type and store them on the model, then open a single task in the web portal or show a
 * popup to choose among several. Adding a task puts an input model into the shared view parameters
 * before navigating to the edit view.
 */
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Helpers;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.UserTask;

using OMS.Models.Shared.Enums.UserTask;
using OMS.Navigation;

using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Shared.Common.Models;

namespace OMS.ViewModels.DocumentTags;

public class DocumentUserTasksViewModel : NotificationObject
{
    private readonly UserTaskService _userTaskService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ViewParams _viewParams;

    /// <summary>
    /// Each read of Model invokes this accessor, so members see whatever model it yields at that
    /// moment, or none after Destroy.
    /// </summary>
    private Func<IDocumentUserTasksModel>? _modelAccessor;
    private UserTaskEntityType _entityType;

    private bool _isOpenTasksWebPopupOpen;

    public DocumentUserTasksViewModel(UserTaskService userTaskService, WebPortalNavigationHelper webPortalNavigationHelper, NavigationExplorer navigationExplorer, ViewParams viewParams)
    {
        _userTaskService = userTaskService;
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _navigationExplorer = navigationExplorer;
        _viewParams = viewParams;
    }

    #region Commands

    public SimpleAsyncDelegateCommand OpenTasksListCommand => GetAsyncCommand(() => OpenTasksListCommand, OpenTasksList);
    public SimpleAsyncDelegateCommand CompletedTasksListCommand => GetAsyncCommand(() => CompletedTasksListCommand, CompletedTasksList, CanOpenCompletedTask);
    public DelegateCommand AddNewUserTaskCommand => GetCommand(() => AddNewUserTaskCommand, AddNewUserTask);
    public DelegateCommand OpenTaskInWebCommand => GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

    #endregion


    #region Properties

    public int OpenUserTasksCount
    {
        get { return Model?.OpenUserTasksCount ?? 0; }
        // While no model is set, the value is dropped rather than stored; setting an equal value
        // raises no change notification.
        set
        {
            if (Model is null || Model.OpenUserTasksCount == value)
            {
                return;
            }

            Model.OpenUserTasksCount = value;
            RaisePropertyChanged(() => OpenUserTasksCount);
        }
    }

    public int CompletedUserTasksCount
    {
        get { return Model?.CompletedUserTasksCount ?? 0; }
        set
        {
            if (Model is null || Model.CompletedUserTasksCount == value)
            {
                return;
            }

            Model.CompletedUserTasksCount = value;
            RaisePropertyChanged(() => CompletedUserTasksCount);
        }
    }


    public IList<UserTaskListItemModel>? OpenUserTasks => Model?.OpenUserTasks;


    public bool IsOpenTasksWebPopupOpen
    {
        get { return _isOpenTasksWebPopupOpen; }
        set
        {
            if (_isOpenTasksWebPopupOpen == value)
            {
                return;
            }

            _isOpenTasksWebPopupOpen = value;
            RaisePropertyChanged(() => IsOpenTasksWebPopupOpen);
        }
    }

    #endregion


    #region Private Properties

    private IDocumentUserTasksModel? Model => _modelAccessor?.Invoke();

    #endregion

    public void Initialize(Func<IDocumentUserTasksModel> modelAccessor, UserTaskEntityType entityType)
    {
        _modelAccessor = modelAccessor;
        _entityType = entityType;
    }

    public void Destroy()
    {
        _modelAccessor = null;
    }

    public async Task LoadUserTaskCounts()
    {
        // The model is captured once so the instance checked for an Id is the same one used after
        // the await.
        var model = Model;
        if (model?.Id is null)
        {
            return;
        }

        // Passing no status fetches every task, so one call yields both counts: e.g. three in
        // progress and two completed give 3 and 2. A null result counts as empty and sets both to
        // 0.
        var openUserTasksList = await _userTaskService.GetByItemId(model.Id.Value, _entityType, null) ?? new List<UserTaskListItemModel>();


        // Any status other than Completed counts as open.
        OpenUserTasksCount = openUserTasksList.Count(x => x.Status != UserTaskStatus.Completed);
        CompletedUserTasksCount = openUserTasksList.Count(x => x.Status == UserTaskStatus.Completed);
    }

    public void SetCounts(int openCount, int completedCount)
    {
        OpenUserTasksCount = openCount;
        CompletedUserTasksCount = completedCount;
    }

    #region Private Methods

    /// <summary>
    /// Fills and raises the open tasks, as a tab that lists them does when it is chosen, without opening any.
    /// </summary>
    public Task LoadOpenTasks() => OpenTasks(null, false);

    private async Task OpenTasks(UserTaskStatus? status, bool open = true)
    {
        var model = Model;
        if (model?.Id is null)
        {
            return;
        }

        // A null result becomes an empty list, so the grid is cleared rather than left stale.
        var openUserTasksList = await _userTaskService.GetByItemId(model.Id.Value, _entityType, status) ?? new List<UserTaskListItemModel>();

        //We when we open all we also have to remove the completed items from grid
        if (status is null)
        {
            openUserTasksList = openUserTasksList.Where(x => x.Status != UserTaskStatus.Completed)
                .ToList();
        }

        model.OpenUserTasks = openUserTasksList;

        RaisePropertyChanged(() => OpenUserTasks);
        if (!open)
        {
            return;
        }

        // With one task it is opened directly, with two or more the popup lets the user pick, and
        // with none only the list refresh above takes effect.
        if (openUserTasksList.Count == 1)
        {
            OpenTaskInWeb(openUserTasksList[0]);
        }
        else if(openUserTasksList.Count > 1)
        {
            IsOpenTasksWebPopupOpen = true;
        }
    }


    private async Task OpenTasksList()
    {
        await OpenTasks(null);
    }

    private async Task CompletedTasksList()
    {
        await OpenTasks(UserTaskStatus.Completed);
    }

    private bool CanOpenCompletedTask()
    {
        return CompletedUserTasksCount > 0;
    }

    /// <summary>
    /// The popup is closed first so picking a task from it dismisses it; a task without an Id is
    /// ignored.
    /// </summary>
    private void OpenTaskInWeb(INameModel task)
    {
        if (task?.Id is null)
        {
            return;
        }

        IsOpenTasksWebPopupOpen = false;
        _webPortalNavigationHelper.OpenUserTaskInWeb(task.Id.Value);
    }

    private void AddNewUserTask()
    {
        var model = Model;
        if (model is null)
        {
            return;
        }

        // Clearing Id and setting InputModel must happen before ShowUserTaskEdit, so the edit view
        // starts a new task linked to this document by its Id and Number.
        _viewParams["Id"] = null;
        _viewParams["InputModel"] = new UserTaskModel
        {
            EntityType = _entityType,
            TaskEntity = new()
            {
                Id = model.Id,
                Name = model.Number
            },
        };

 
        _navigationExplorer.ShowUserTaskEdit();
    }

    #endregion
}
