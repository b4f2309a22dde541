/*
 * Edits one job of a simple work order. It wraps the job DTO, builds item and task view models
 * from it, and keeps the tasks in step with a chosen assembly job loaded through
 * AssemblyJobService. Each task sits both in Tasks and in the Tasks of the items it covers, so
 * removals go through both lists. The owning work order view model is held weakly and receives
 * removed jobs, moved items and reload requests. The collections stay null until
 * InitializeInternal runs.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.UserControls.Workorder.Simple.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.WorkOrder.AssemblyJob;

namespace OMS.ViewModels.WorkOrder.Simple;

public class SimpleWorkOrderJobViewModel : EditViewModel<SimpleWorkOrderJobDto>
{
    private readonly AssemblyJobService _assemblyJobService;
    
	public SimpleWorkOrderJobViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, AssemblyJobService assemblyJobService) : base(validationManager, viewParams, navigationManager, messenger)
	{
        _assemblyJobService = assemblyJobService;
    }

    public DelegateCommand RemoveJobCommand => GetCommand(() => RemoveJobCommand, RemoveJob);

    public SimpleAsyncDelegateCommand EditAssemblyJobCommand => GetAsyncCommand(() => EditAssemblyJobCommand, EditAssemblyJob);

    public DelegateCommand MoveItemToWorkOrderCommand => GetCommand<DelegateCommand, SimpleWorkOrderItemViewModel>(() => MoveItemToWorkOrderCommand, MoveItemToWorkOrder);

    /// <summary>
    /// Held weakly, so ParentViewModel returns null once the parent is collected;
    /// MoveItemToWorkOrder and EditAssemblyJob guard with ?. for that.
    /// </summary>
    private WeakReferenceEx<SimpleWorkOrderEditViewModel> _parentViewModel;
    public SimpleWorkOrderEditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<SimpleWorkOrderEditViewModel>(value);
    }
    
    public string Number => Model.Number;
    
    public string Name
    {
        get => Model.Name;
        set => Model.Name = value;
    }
    
    public string Note => Model.Note;
    
    public DateTime? CompletedDate => Model.CompletedDate;

    private ObservableRangeCollection<SimpleWorkOrderTaskViewModel> _selectedTasks;

    public ObservableRangeCollection<SimpleWorkOrderTaskViewModel> SelectedTasks
    {
        get => _selectedTasks;
        set => _selectedTasks = value;
    }
    
    private ObservableRangeCollection<SimpleWorkOrderTaskViewModel> _tasks;

    public ObservableRangeCollection<SimpleWorkOrderTaskViewModel> Tasks
    {
        get => _tasks;
        set => _tasks = value;
    }
    
    public AssemblyJobListDto AssemblyJob
    {
        get => Model.AssemblyJob;
        set
        {
            // A different job picked brings its tasks.
            var picked = value != null && value.Id != Model.AssemblyJob?.Id;
            Model.AssemblyJob = value; RaisePropertyChanged(() => AssemblyJob);
            // With job 5 set, assigning job 7 syncs tasks; assigning job 5 again or null only
            // stores and notifies. The sync is started but not awaited.
            if (picked)
                UpdateByAssemblyJob().Forget();
        }
    }

    private IList<AssemblyJobListDto> _assemblyJobs;

    public IList<AssemblyJobListDto> AssemblyJobs { get => _assemblyJobs; set => SetProperty(() => AssemblyJobs, ref _assemblyJobs, value); }

    private ObservableRangeCollection<SimpleWorkOrderItemViewModel> _items;
    
    public ObservableRangeCollection<SimpleWorkOrderItemViewModel> Items
    {
        get => _items;
        set => _items = value;
    }

    protected override Task<bool> InitializeInternal()
    {
        var result = base.InitializeInternal();

        // Items are built before Tasks because each task's initialization searches
        // ParentViewModel.Items to link itself to the items in its DTO.
        Items = new ObservableRangeCollection<SimpleWorkOrderItemViewModel>();

        if (Model.Items?.Count > 0)
        {
            Items.AddRange(Model.Items.Select(x =>
            {
                var viewModel = new SimpleWorkOrderItemViewModel();

                viewModel.Model = x;

                return viewModel;
            }));
        }

        Tasks = new ObservableRangeCollection<SimpleWorkOrderTaskViewModel>();

        if (Model.Tasks?.Count > 0)
        {
            Tasks.AddRange(Model.Tasks.Select(x =>
            {
                var viewModel = DependencyLocatorBase.Resolve<SimpleWorkOrderTaskViewModel>();

                // The parent is set before Model and Initialize so that link step can find this
                // job; Initialize is started but not awaited.
                viewModel.ParentViewModel = this;

                viewModel.Model = x;

                viewModel.Initialize().Forget();

                return viewModel;
            }));

        }

        SelectedTasks = new ObservableRangeCollection<SimpleWorkOrderTaskViewModel>();

        return result;
    }

    private void RemoveJob()
    {
        ParentViewModel.RemoveJob(this);
    }

    private async Task UpdateByAssemblyJob()
    {
        if (AssemblyJob != null)
        {
            // Loads the full job, whose task list is the target set; AssemblyJob.Id must have a
            // value here.
            var assemblyJob = await _assemblyJobService.Load(AssemblyJob.Id.Value);

            Name = assemblyJob.Name;

            
            // Tasks are matched by manual task Id. With current tasks for manual tasks 1 and 2 and
            // a job with 2 and 3, task 3 is added, task 1 is removed below, and task 2 keeps its
            // state. Tasks without a manual task count as matching each other.
            foreach (var task in assemblyJob.Tasks.Where(x => Tasks.All(c => c.ManualTask?.Id != x.ManualTask?.Id)))
            {
                var viewModel = DependencyLocatorBase.Resolve<SimpleWorkOrderTaskViewModel>();
                
                viewModel.ParentViewModel = this;
                
                await viewModel.Initialize();
                
                viewModel.ManualTask = task.ManualTask;
                
                Tasks.Add(viewModel);
            }
            // ToList takes a snapshot so Tasks can be changed inside the loop.
            foreach (var task in Tasks.Where(x => assemblyJob.Tasks.All(c => c.ManualTask?.Id != x.ManualTask?.Id)).ToList())
            {
                Tasks.Remove(task);
            }
        }
        else
        {
            // With no job, the name and every task are dropped; item links to those tasks are left
            // as they are.
            Name = null;
            Tasks.Clear();
        }
    }

    /// <summary>
    /// Unlinks the task from every item that lists it, then from the job.
    /// </summary>
    public void RemoveTask(SimpleWorkOrderTaskViewModel viewModel)
    {
        foreach (var item in Items)
        {
            if (item.Tasks.Contains(viewModel))
            {
                item.Tasks.Remove(viewModel);
            }
        }
        Tasks.Remove(viewModel);
    }

    /// <summary>
    /// items holds the DTOs that stay linked to the task and must not be null; every other item
    /// drops the task. With the task on items A, B and C and items [A, C], only B loses it.
    /// </summary>
    public void CheckItemsByTask(SimpleWorkOrderTaskViewModel viewModel, IList<SimpleWorkOrderItemDto> items)
    {
        foreach (var item in Items)
        {
            if (items.Contains(item.Model))
            {
                continue;
            }

            if (item.Tasks.Contains(viewModel))
            {
                item.Tasks.Remove(viewModel);
            }
        }
    }

    private async Task EditAssemblyJob()
    {
        // The dialog's view model loads the job left under "Id"; none when no assembly job is
        // chosen yet, so a new job opens empty.
        ViewParams["Id"] = AssemblyJob?.Id;
        var dialogService = new DialogControl<object>(typeof(AssemblyJobDialog));
        
        // The dialog gets the current job Id or 0. Any result that is not an AssemblyJobDto, null
        // included, leaves the job unchanged.
        var result = await dialogService.ShowDialog<long>(AssemblyJob?.Id ?? 0, "WorkOrder Job") as AssemblyJobDto;

        if (result != null)
        {
            // Same job chosen again: tasks are resynced from the server. A different job
            // replaces AssemblyJob, whose setter brings its tasks.
            if (result.Id == AssemblyJob?.Id)
            {
                AssemblyJob.Id = result.Id;

                await UpdateByAssemblyJob();
            }
            else
            {
                // Its differing Id makes the AssemblyJob setter load the job and sync the tasks.
                AssemblyJob = new AssemblyJobListDto
                    {Id = result.Id, Name = result.Name, Description = result.Description};
            }
            
            // If the parent is gone, a completed task is awaited and nothing is reloaded.
            await (ParentViewModel?.ReloadJobs() ?? Task.CompletedTask);
        }
    }

    private void MoveItemToWorkOrder(SimpleWorkOrderItemViewModel dto)
    {
        // The item leaves this job before the parent receives it; its task links are not cleared
        // here.
        Items.Remove(dto);

        ParentViewModel?.MoveItemToWorkOrder(dto);
    }
}
