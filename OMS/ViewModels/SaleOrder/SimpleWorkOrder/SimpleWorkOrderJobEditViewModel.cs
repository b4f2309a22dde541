/*
 * Edits one simple work order job in a dialog. InitById loads the job, wraps its items and tasks
 * in row view models, and links each item row to the tasks whose item lists contain its id.
 * Opening a task fetches it again, overlays the row's on-screen values and shows the task dialog;
 * the returned result then updates or removes that task row and its item links, and recomputes the
 * job status. Unlinking an item detaches it from its tasks. Saving rebuilds the model lists from
 * the remaining rows, and both save and delete close the dialog with true.
 */
using System.Collections.ObjectModel;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.UserControls.Workorder.Simple.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.ViewModels.SaleOrder.SimpleWorkOrder;

public partial class SimpleWorkOrderJobEditViewModel : EditViewModel<SimpleWorkOrderJobEditDto>
{
    private readonly SimpleWorkOrderService _simpleWorkOrderService;
    private readonly UserService _userService;
    private readonly MessageDialog _messageDialog;
    private long? _id;
    /// <summary>
    /// The task and item rows are what gets saved; Model's lists are only rebuilt from them in
    /// SaveDialog.
    /// </summary>
    private ObservableCollection<SimpleWorkOrderJobTaskViewModel> _tasks;
    private ObservableCollection<SimpleWorkOrderJobItemViewModel> _items;

    public SimpleWorkOrderJobEditViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, SimpleWorkOrderService simpleWorkOrderService,
        UserService userService, MessageDialog messageDialog)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _simpleWorkOrderService = simpleWorkOrderService;
        _userService = userService;
        _messageDialog = messageDialog;
    }


    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
   
    /// <summary>
    /// CanSaveDialog always returns true, so saving is never disabled.
    /// </summary>
    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);

    public AsyncDelegateCommand<BaseDialogContent> DeleteDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => DeleteDialogCommand,
            DeleteDialog);

    public SimpleWorkOrderJobStatus Status
    {
        get => Model.Status;
        // Writes through to Model, so a status derived by UpdateStatus is sent with the job on
        // save.
        private set { Model.Status = value; RaisePropertyChanged(nameof(Status)); }
    }

    /// <summary>
    /// Read straight from Model and never raises a change notification.
    /// </summary>
    public string Note => Model.Note;

    public AsyncDelegateCommand<SimpleWorkOrderJobTaskViewModel> OpenTaskCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SimpleWorkOrderJobTaskViewModel>, SimpleWorkOrderJobTaskViewModel>(() => OpenTaskCommand, OpenTask);

    public DelegateCommand UnlinkItemCommand => GetCommand<DelegateCommand, SimpleWorkOrderJobItemViewModel>(() => UnlinkItemCommand, UnlinkItem);

    public ObservableCollection<SimpleWorkOrderJobTaskViewModel> Tasks
    {
        get => _tasks;
        private set { _tasks = value; RaisePropertyChanged(nameof(Tasks)); }
    }

    public ObservableCollection<SimpleWorkOrderJobItemViewModel> Items
    {
        get => _items;
        private set { _items = value; RaisePropertyChanged(nameof(Items)); }
    }

    /// <summary>
    /// Model must be loaded before Initialize runs and before the rows are built from it. Null
    /// lists are replaced with empty ones so the Select calls below do not throw.
    /// </summary>
    public async Task InitById(long id)
    {
        _id = id;
        // _id was just set from a non-nullable id, so the job is always loaded here.
        if (_id != null)
        {
            Model = await _simpleWorkOrderService.LoadJob(_id.Value);
        }

        await Initialize();

        if (Model.Items == null)
        {
            Model.Items = new List<SimpleWorkOrderItemDto>();
        }

        // Each row wraps the loaded DTO itself, so SaveDialog can read the edited DTOs back
        // through x.Model.
        Items = new ObservableCollection<SimpleWorkOrderJobItemViewModel>(Model.Items.Select(x =>
        {
            return new SimpleWorkOrderJobItemViewModel(x);
        }));

        if (Model.Tasks == null)
        {
            Model.Tasks = new List<SimpleWorkOrderTaskListDto>();
        }

        Tasks = new ObservableCollection<SimpleWorkOrderJobTaskViewModel>(Model.Tasks.Select(x => { return new SimpleWorkOrderJobTaskViewModel(x); }));

        // Every item row gets each task whose item list has an entry with the same id. Example: if
        // item 5 appears in tasks A and C, its Tasks list becomes A and C. The cost is items times
        // tasks.
        foreach (var item in Items)
        {
            foreach (var task in Tasks)
            {
                if (task.Items.FirstOrDefault(x => x.Id == item.Model.Id) != null)
                {
                    item.Tasks.Add(task);
                }
            }
        }
    }

    /// <summary>
    /// The task row's model must have an id; .Value throws if it is null. Always returns true.
    /// </summary>
    private async Task<bool> OpenTask(SimpleWorkOrderJobTaskViewModel task)
    {
        var taskModel = await _simpleWorkOrderService.GetTask(task.Model.Id!.Value);
        taskModel.SaveWithOrder = true;
        // Overlays the row's current values on the freshly loaded task, so changes shown on screen
        // but not yet saved appear in the dialog.
        await MapTaskInputModel(task, taskModel);
        var dialog = new DialogControl<object>(typeof(SimpleWorkOrderTaskDialog));
        var result = await dialog.ShowDialog(taskModel);

        // A null result leaves everything as it was.
        if (result != null)
        {
            // Looked up by id, so a row that is no longer in Tasks is ignored.
            var currentTask = Tasks.FirstOrDefault(x => x.Model.Id == task.Model.Id);
            if (currentTask != null)
            {
                if (result is SimpleWorkOrderTaskDto simpleWorkOrderTaskDto)
                {
                    currentTask.Status = simpleWorkOrderTaskDto.Status;
                    currentTask.Model.WorkOrderStation = simpleWorkOrderTaskDto.WorkOrderStation;
                    currentTask.AssignedUser = simpleWorkOrderTaskDto.User?.Name;
                    currentTask.Model.AssignedUserId = simpleWorkOrderTaskDto.User?.Id;
                    currentTask.Qty = simpleWorkOrderTaskDto.Qty;
                    currentTask.CompleteQty = simpleWorkOrderTaskDto.CompleteQty;
                    currentTask.Model.Note = simpleWorkOrderTaskDto.Note;
                    currentTask.DueDate = simpleWorkOrderTaskDto.DueDate;
                    // Links are only removed here, never added. Example: the task had items 1 and
                    // 2 and the dialog returns only item 1. Item 2's row then drops this task, and
                    // the task row drops item 2.
                    foreach (var item in Items)
                    {
                        var itemTask = item.Tasks.FirstOrDefault(c => c.Id == currentTask.Id);
                        if (simpleWorkOrderTaskDto.Items.FirstOrDefault(x => x.Id == item.Model.Id) == null)
                        {
                            // If the item was not linked, itemTask is null and Remove just returns
                            // false.
                            item.Tasks.Remove(itemTask);
                            var itemModel = currentTask.Items.FirstOrDefault(x => x.Id == item.Model.Id);
                            if (itemModel != null)
                            {
                                currentTask.Items.Remove(itemModel);
                            }
                        }
                    }

                    UpdateStatus();
                }
                else if (result is bool && (bool)result)
                {
                    foreach (var item in Items)
                    {
                        if (item.Tasks.Contains(currentTask))
                        {
                            // The lookup is by id, so currentTask can be a different instance from
                            // task; the removal uses currentTask.
                            item.Tasks.Remove(currentTask);
                        }
                    }

                    // With the task gone, an empty list makes UpdateStatus set the job to Completed.
                    Tasks.Remove(currentTask);
                    UpdateStatus();
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Items is copied with ToList, so adding or removing entries in the dialog does not change the
    /// row's own list. User is only fetched when an assigned user id exists; otherwise the loaded
    /// value stays.
    /// </summary>
    private async Task MapTaskInputModel(SimpleWorkOrderJobTaskViewModel viewModel, SimpleWorkOrderTaskDto model)
    {
        model.Status = viewModel.Status;
        model.WorkOrderStation = viewModel.Model.WorkOrderStation;
        model.Qty = viewModel.Qty;
        model.CompleteQty = viewModel.CompleteQty;
        model.Note = viewModel.Model.Note;
        model.DueDate = viewModel.DueDate;
        model.Items = viewModel.Items.ToList();

        if (viewModel.Model.AssignedUserId != null)
        {
            model.User = await _userService.GetDto(viewModel.Model.AssignedUserId.Value);
        }
    }

    /// <summary>
    /// Each task linked to this item is found by id in Tasks, and the entry with this item's id is
    /// removed from it. The item row is removed last. The job status is not recomputed, and Model's
    /// lists stay as they are until SaveDialog.
    /// </summary>
    private void UnlinkItem(SimpleWorkOrderJobItemViewModel model)
    {
        foreach (var taskModel in model.Tasks)
        {
            var task = Tasks.FirstOrDefault(x => x.Model.Id == taskModel.Id);
            var item = task?.Items.FirstOrDefault(x => x.Id == model.Model.Id);
            if (item != null)
            {
                task.Items.Remove(item);
            }
        }

        Items.Remove(model);
    }

    /// <summary>
    /// A null dialog is ignored.
    /// </summary>
    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(default);
    }

    private bool CanSaveDialog(BaseDialogContent dialog)
    {
        return true;
    }

    /// <summary>
    /// Rows removed on screen are only taken out of the row collections, so the model's item and
    /// task lists are rebuilt from the rows left before the job is sent. The dialog closes with
    /// true only when the save succeeds.
    /// </summary>
    private async Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        Model.Items = Items.Select(x => x.Model).ToList();
        foreach (var task in Tasks)
        {
            // Task rows drop unlinked items only from their own lists, so each task model gets
            // that list back here.
            task.Model.Items = task.Items.ToList();
        }

        Model.Tasks = Tasks.Select(x => x.Model).ToList();

        // If the save fails, the dialog stays open and false is returned.
        var saved = await _simpleWorkOrderService.SaveJob(Model);
        if (saved)
        {
            dialog?.DialogContainer?.SetResult(true);
        }

        return saved;
    }

    /// <summary>
    /// Any answer other than Yes returns false without deleting anything. Model.Id must have a
    /// value, otherwise .Value throws. The dialog closes with true once DeleteJob completes; its
    /// result is not checked.
    /// </summary>
    private async Task<bool> DeleteDialog(BaseDialogContent dialog)
    {
        if (_messageDialog.Show(Resources.Dictionary.m_areYouSure, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
        {
            return false;
        }
        
        await _simpleWorkOrderService.DeleteJob(Model.Id!.Value);
        dialog?.DialogContainer?.SetResult(true);
        return true;
    }

    /// <summary>
    /// Derives the job status from its tasks' statuses; rules are checked in order and the first
    /// match wins. No tasks gives Completed, all NotStarted gives NotStarted, any InProcess or
    /// Completed task beside a non-Completed one gives InProcess, all Completed gives Completed.
    /// Example: statuses NotStarted and Completed give InProcess. If none match, the status is left unchanged.
    /// </summary>
    private void UpdateStatus()
    {
        // An empty task list counts as finished work.
        if (Tasks.Count == 0)
        {
            Status = SimpleWorkOrderJobStatus.Completed;
            return;
        }

        if (Tasks.All(x => x.Status == SimpleWorkOrderTaskStatus.NotStarted))
        {
            Status = SimpleWorkOrderJobStatus.NotStarted;
            return;
        }

        // This guard keeps an all-Completed set out of the InProcess branch so it falls through to
        // Completed below.
        if (Tasks.Any(x => x.Status != SimpleWorkOrderTaskStatus.Completed))
        {
            // Example: NotStarted and InProcess give InProcess, because the guard passes on
            // NotStarted and the inner check matches InProcess.
            if (Tasks.Any(x => x.Status == SimpleWorkOrderTaskStatus.InProcess || x.Status == SimpleWorkOrderTaskStatus.Completed))
            {
                Status = SimpleWorkOrderJobStatus.InProcess;
                return;
            }
        }

        // Example: two Completed tasks fail the guard above and set Completed here.
        if (Tasks.All(x => x.Status == SimpleWorkOrderTaskStatus.Completed))
        {
            Status = SimpleWorkOrderJobStatus.Completed;
        }
    }
}
