/*
 * Edits one simple work order or template. InitViewParamsInternal reads an optional id and init
 * model, and InitializeInternal loads or adopts the model, fetches every assembly job, and calls
 * RefreshByModel. RefreshByModel turns the DTO into job view models plus a pool of unassigned
 * items. The user moves items between the pool and the selected job, and picking a template swaps
 * in that template's jobs. Save folds the view models back into the DTO tree, stores it unless it
 * travels with a parent order, can spawn a template copy in a nested editor, and closes with the
 * model as result.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.WorkOrder.Simple.Models;
using System.Windows;

namespace OMS.ViewModels.WorkOrder.Simple;

public class SimpleWorkOrderEditViewModel : EditViewModel<SimpleWorkOrderDto>
{
    private readonly SimpleWorkOrderService _simpleWorkOrderService;
    private readonly AssemblyJobService _assemblyJobService;
    private readonly MessageDialog _messageDialog;
    private readonly Navigation.NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Every job view model receives this same list instance, and ReloadJobs replaces it and hands
    /// the new list to each of them.
    /// </summary>
    private IList<AssemblyJobListDto> _assemblyJobs;
    private long? _id;
    /// <summary>
    /// Besides seeding the model, this decides whether Save stores anything (SaveWithOrder) and
    /// whether Delete calls the service.
    /// </summary>
    private SimpleWorkOrderInitModel _inputModel;
    private ObservableRangeCollection<SimpleWorkOrderJobViewModel> _jobs;
    private SimpleWorkOrderJobViewModel _selectedJob;
    private ObservableRangeCollection<NameDescriptionDto> _workOrderTemplates;
    /// <summary>
    /// Items not assigned to any job; MoveItemToJob and MoveItemToWorkOrder shift an item between
    /// this pool and a job's Items.
    /// </summary>
    private ObservableRangeCollection<SimpleWorkOrderItemViewModel> _items;

    public SimpleWorkOrderEditViewModel(
        IValidationManager validationManager
        , MireDex.Client.Utils.ViewParams viewParams
        , Core.Navigation.NavigationManager navigationManager
        , Utils.Helpers.Messenger.Messenger messenger
        , SimpleWorkOrderService simpleWorkOrderService
        , AssemblyJobService assemblyJobService
        , MessageDialog messageDialog
        , Navigation.NavigationExplorer navigationExplorer) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _simpleWorkOrderService = simpleWorkOrderService;
        _assemblyJobService = assemblyJobService;
        _messageDialog = messageDialog;
        _navigationExplorer = navigationExplorer;
    }

    public SimpleAsyncDelegateCommand AddNewJobCommand => GetAsyncCommand(() => AddNewJobCommand, AddNewJob);
    /// <summary>
    /// Delete dereferences Model.Id only when no init-model DTO was given, so this check keeps it
    /// from running on an unsaved order that came without one.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> DeleteCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => DeleteCommand, Delete, x => Model?.Id != null || _inputModel?.SimpleWorkOrder != null);
    public DelegateCommand MoveItemToJobCommand => GetCommand<DelegateCommand, SimpleWorkOrderItemViewModel>(() => MoveItemToJobCommand, MoveItemToJob);
    public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderTemplatesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkOrderTemplatesCommand, SearchWorkOrderTemplates);
    public string Number => Model.Number;

    /// <summary>
    /// The attribute names IsTemplate as the property that switches the required check on Name.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = $"{nameof(IsTemplate)}")]
    public string Name
    {
        get => Model.Name;
        set => SetProperty(() => Name, () => Model.Name, Model, value);
    }

    public bool IsTemplate => Type == SimpleWorkOrderType.Template;
    public SimpleWorkOrderType Type => Model.Type;
    public SimpleWorkOrderStatus Status => Model.Status;

    public SimpleWorkOrderJobViewModel SelectedJob
    {
        get => _selectedJob;
        set => SetProperty(() => SelectedJob, ref _selectedJob, value);
    }

    public ObservableRangeCollection<SimpleWorkOrderJobViewModel> Jobs
    {
        get => _jobs;
        set => SetProperty(() => Jobs, ref _jobs, value);
    }

    /// <summary>
    /// A picked template becomes the work order's jobs and tasks (RefreshByTemplate), without being awaited.
    /// </summary>
    public NameDescriptionDto Template
    {
        get => Model.Template;
        set
        {
            if (SetProperty(() => Template, () => Model.Template, Model, value))
            {
                RefreshByTemplate().Forget();
            }
        }
    }

    public ObservableRangeCollection<NameDescriptionDto> WorkOrderTemplates
    {
        get => _workOrderTemplates;
        set => SetProperty(() => WorkOrderTemplates, ref _workOrderTemplates, value);
    }

    public ObservableRangeCollection<SimpleWorkOrderItemViewModel> Items
    {
        get => _items;
        set => SetProperty(() => Items, ref _items, value);
    }

    public bool SaveAsTemplate
    {
        get => Model.SaveAsTemplate;
        set => SetProperty(() => SaveAsTemplate, () => Model.SaveAsTemplate, Model, value);
    }

    /// <summary>
    /// Each item of the removed job goes back to the pool with its task links cleared, so no item
    /// disappears with its job.
    /// </summary>
    public void RemoveJob(SimpleWorkOrderJobViewModel viewModel)
    {
        if (viewModel.Items?.Count > 0)
        {
            foreach (var item in viewModel.Items)
            {
                MoveItemToWorkOrder(item);
            }
        }

        Jobs.Remove(viewModel);
        // Removing the selected job, or having none selected, moves the selection to the first
        // remaining job.
        if (SelectedJob == viewModel || SelectedJob is null) SelectedJob = Jobs.FirstOrDefault();
    }

    /// <summary>
    /// Task links only make sense inside a job, hence the clear. The item stays in the job's Items;
    /// RemoveJob drops the whole job afterwards.
    /// </summary>
    public void MoveItemToWorkOrder(SimpleWorkOrderItemViewModel dto)
    {
        dto.Tasks.Clear();
        Items.Add(dto);
    }

    /// <summary>
    /// Both keys are optional, and an absent key leaves its field null.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<long?>("Id"))
        {
            _id = ViewParams.Get<long?>("Id");
        }

        if (ViewParams.HasValue<SimpleWorkOrderInitModel>("InputParameter"))
        {
            _inputModel = ViewParams.Get<SimpleWorkOrderInitModel>("InputParameter");
        }
    }

    /// <summary>
    /// Order matters: a load by id comes first, then the init model overrides it. A full
    /// SimpleWorkOrder replaces the model outright; otherwise only Type, and for new orders Items,
    /// are applied to the current Model. Wait(false) runs in finally, so the busy state clears even
    /// when loading throws.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        try
        {
            Wait(true);

            if (_id.HasValue)
            {
                Model = await _simpleWorkOrderService.Load(_id.Value);
            }

            if (_inputModel is not null)
            {
                if (_inputModel.SimpleWorkOrder != null)
                {
                    Model = _inputModel.SimpleWorkOrder;
                }
                else
                {
                    if (_inputModel.Type.HasValue)
                    {
                        Model.Type = _inputModel.Type.Value;
                    }

                    // For an existing order the init items are not copied here; RefreshByModel
                    // adds only those not already placed in a job.
                    if (!_id.HasValue && _inputModel.Items?.Count > 0)
                    {
                        Model.Items = _inputModel.Items.ToList();
                    }
                }
            }

            // Загружаем доступные шаблоны работ
            _assemblyJobs = await _assemblyJobService.Search(new AssemblyJobFilter
            {
                Skip = 0,
                Take = int.MaxValue
            });
            // Must follow the assembly-job load, because each job view model built here is handed
            // _assemblyJobs.
            await RefreshByModel();

            NavigationManager.ChangeTitleByViewModel(this, Type == SimpleWorkOrderType.WorkOrder ? "Workorder" : "Workorder Template");
        }
        finally
        {
            Wait(false);
        }

        return result;
    }

    /// <summary>
    /// Each task's Items are the job's items tagged with that task view model, while the job's
    /// Items hold all of them. Example: a job holds A and B and only A is tagged with T1, giving
    /// T1.Items = [A] and job.Items = [A, B].
    /// </summary>
    protected override async Task<bool> Save(BaseChildControl window)
    {
        Model.Jobs = Jobs.Select(jobVm =>
        {
            var jobDto = jobVm.Model;
            jobDto.Tasks = jobVm.Tasks.Select(taskVm =>
            {
                var taskDto = taskVm.Model;
                taskDto.Items = jobVm.Items.Where(itemVm => itemVm.Tasks.Contains(taskVm)).Select(z => z.Model).ToList();

                return taskDto;
            }).ToList();

            jobDto.Items = jobVm.Items.Select(c => c.Model).ToList();

            return jobDto;
        }).ToList();

        Model.Items = Items.Select(x => x.Model).ToList();

        // True when there is no init model or SaveWithOrder is false. Reloading after the save
        // picks up whatever the service assigned, such as the id. With SaveWithOrder the model is
        // returned unsaved in the close result.
        if (_inputModel is not { SaveWithOrder: true })
        {
            var id = await _simpleWorkOrderService.Save(Model);
            Model = await _simpleWorkOrderService.Load(id);
        }

        // Only a real work order with SaveAsTemplate checked and no linked template gets a
        // template. ViewParams is rewritten so its Id is null and its InputParameter carries the
        // copy before the nested editor opens.
        if (Type != SimpleWorkOrderType.Template && SaveAsTemplate && Template is null)
        {
            var newModel = CreateModelForTemplate();

            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = new SimpleWorkOrderInitModel
            {
                SimpleWorkOrder = newModel
            };

            var dialogResult = _navigationExplorer.ShowSimpleWorkOrderEdit();
            // Model.Template is assigned directly rather than through the Template property, so
            // RefreshByTemplate does not replace the jobs just saved. Clearing SaveAsTemplate
            // stops a later save from creating the template again.
            if (dialogResult.HasOutputResult<SimpleWorkOrderDto>())
            {
                newModel = dialogResult.GetOutputResult<SimpleWorkOrderDto>();

                var templateModel = new NameDescriptionDto
                {
                    Id = newModel.Id,
                    Name = newModel.Name,
                    Description = newModel.Description
                };

                Model.Template = templateModel;
                Name = templateModel.Name;

                SaveAsTemplate = false;

                if (_inputModel is not { SaveWithOrder: true })
                {
                    await _simpleWorkOrderService.Save(Model);
                }
            }
        }

        // The window closes with Model as its result in every path, including the unsaved
        // SaveWithOrder case.
        NavigationManager.CloseWindow(window, new CloseParameter
        {
            Result = Model
        });

        return true;
    }

    /// <summary>
    /// The job is named after Initialize finishes, with the count taken before adding: two existing
    /// jobs give "Job 3". Selection moves to the first job only if nothing is selected.
    /// </summary>
    private async Task AddNewJob()
    {
        var vm = DependencyLocatorBase.Resolve<SimpleWorkOrderJobViewModel>();
        vm.ParentViewModel = this;
        vm.AssemblyJobs = _assemblyJobs;
        await vm.Initialize();
        vm.Name = $"Job {Jobs.Count + 1}";
        Jobs.Add(vm);

        SelectedJob ??= Jobs[0];
    }

    /// <summary>
    /// An order supplied as a DTO through the init model closes with a default delete result and no
    /// service call; otherwise the service deletes by id and its answer is both the result and the
    /// return value.
    /// </summary>
    private async Task<bool> Delete(BaseChildControl window)
    {
        if (_inputModel is { SimpleWorkOrder: not null })
        {
            NavigationManager.CloseWindow(window, new()
            {
                Result = new SimpleWorkOrderDeleteResult()
            });

            return true;
        }

        var deleteResult = new SimpleWorkOrderDeleteResult { Deleted = await _simpleWorkOrderService.Delete(Model.Id!.Value) };
        NavigationManager.CloseWindow(window, new()
        {
            Result = deleteResult
        });

        return deleteResult.Deleted;
    }

    /// <summary>
    /// A Skip above zero appends the next page, while Skip 0 starts a new list. The return is false
    /// for an empty page.
    /// </summary>
    private async Task<bool> SearchWorkOrderTemplates(SearchFilterModel filter)
    {
        var result = await _simpleWorkOrderService.Search(new WorkOrderTemplateFilter
        {
            Name = filter.Search,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip > 0)
        {
            WorkOrderTemplates.AddRange(result);
        }
        else
        {
            WorkOrderTemplates = new(result);
        }

        return result.Any();
    }

    private async Task RefreshByTemplate()
    {
        if (Template is null)
        {
            return;
        }

        // The loaded template's jobs and tasks become the work order's: their ids are cleared so
        // saving inserts new rows, and task statuses are reset. The order keeps its own id, number,
        // link and items.
        var newModel = await _simpleWorkOrderService.Load(Template.Id!.Value);
        newModel.Id = Model.Id;
        newModel.Number = Model.Number;
        newModel.LinkedToOrderId = Model.LinkedToOrderId;
        newModel.LinkedToOrderType = Model.LinkedToOrderType;
        // The pool and all items of the current jobs are gathered, so after the swap every item
        // sits unassigned in the pool. Example: pool [A] and a job holding [B] become a pool of
        // [A, B].
        newModel.Items = Items.Concat(Jobs.SelectMany(x => x.Items)).Select(x => x.Model).ToList();
        newModel.Type = SimpleWorkOrderType.WorkOrder;
        newModel.Template = Template;

        foreach (var job in newModel.Jobs)
        {
            job.Id = null;

            foreach (var task in job.Tasks)
            {
                task.Id = null;
                task.Status = SimpleWorkOrderTaskStatus.NotStarted;
            }
        }

        await RefreshByModel(newModel);
    }

    /// <summary>
    /// Rebuilds Jobs and Items from Model; with no argument it keeps the current Model. The field
    /// _selectedJob is cleared directly so the old selection raises no change before the new one is
    /// set. Job view models are initialized without awaiting.
    /// </summary>
    private async Task RefreshByModel(SimpleWorkOrderDto model = null)
    {
        if (model is not null)
        {
            Model = model;
        }

        _selectedJob = null;
        Jobs = new();

        if (Model.Jobs?.Count > 0)
        {
            Jobs.AddRange(Model.Jobs.Select(x =>
            {
                var jobVm = DependencyLocatorBase.Resolve<SimpleWorkOrderJobViewModel>();
                jobVm.ParentViewModel = this;
                jobVm.Model = x;
                jobVm.AssemblyJobs = _assemblyJobs;

                jobVm.Initialize().Forget();
                return jobVm;
            }));
        }

        // Guarantees at least one job, so SelectedJob below gets a value.
        if (Jobs.Count == 0)
        {
            await AddNewJob();
        }

        SelectedJob ??= Jobs.FirstOrDefault();
        Items = new();

        // The model's own items win. Otherwise the init items are used, minus any whose
        // LinkedToOrderItemUniqueIdentifier matches an item already in a job. Example: init items
        // X and Y with X in a job leave only Y in the pool.
        if ((Model.Items?.Count ?? 0) > 0)
        {
            Items.AddRange(Model.Items.Select(x => new SimpleWorkOrderItemViewModel
            {
                Model = x
            }));
        }
        else if ((_inputModel?.Items?.Count ?? 0) > 0)
        {
            //если по джобам раскинуты айтемы существующие
            var existItems = Model.Jobs?
                .Where(x => x.Items?.Count > 0)
                .SelectMany(z => z.Items)
                .ToList();

            IList<SimpleWorkOrderItemDto> newItems;
            if (existItems?.Count > 0)
            {
                //если в наряде существует хотя бы один айтем с лигатурой, то ищем только новые лигатуры
                newItems = _inputModel.Items
                    .Where(x => existItems.All(c => x.LinkedToOrderItemUniqueIdentifier != c.LinkedToOrderItemUniqueIdentifier))
                    .ToList();
            }
            else
            {
                //если в наряде нет совсем лигатур, берем все лигатуры
                newItems = _inputModel.Items.ToList();
            }

            if (newItems != null && newItems.Count > 0)
            {
                Items.AddRange(newItems.Select(x => new SimpleWorkOrderItemViewModel
                {
                    Model = x
                }));
            }
        }
    }

    /// <summary>
    /// Each of the selected job's selected tasks is added to the item once, then the item leaves
    /// the pool. With no selected job a message is shown and nothing moves.
    /// </summary>
    private void MoveItemToJob(SimpleWorkOrderItemViewModel dto)
    {
        if (SelectedJob == null)
        {
            _messageDialog.Show("Please, select Job for moving Item.", MessageBoxButton.OK);
            return;
        }

        SelectedJob.Items.Add(dto);
        if (SelectedJob.SelectedTasks.Count > 0)
        {
            foreach (var task in SelectedJob.SelectedTasks)
            {
                if (!dto.Tasks.Contains(task))
                {
                    dto.Tasks.Add(task);
                }
            }
        }

        Items.Remove(dto);
    }

    /// <summary>
    /// Produces a template copy: ids are cleared on the order, its jobs and their tasks so saving
    /// inserts new rows. Items are dropped from the order and from every job. Tasks are taken from
    /// the task view models, so unsaved task edits carry over.
    /// </summary>
    private SimpleWorkOrderDto CreateModelForTemplate()
    {
        var result = Model.DeepClone();
        result.Id = null;
        result.SaveAsTemplate = false;
        result.Jobs = Jobs
            .Select(x =>
            {
                var newJob = x.Model.DeepClone();
                newJob.Id = null;
                newJob.Items = [];
                newJob.Tasks = x.Tasks.Select(c =>
                {
                    var newTask = c.Model.DeepClone();
                    newTask.Id = null;

                    return newTask;
                }).ToList();

                return newJob;
            })
            .ToList();
        result.Items = [];
        result.Type = SimpleWorkOrderType.Template;

        return result;
    }
    
    /// <summary>
    /// Refreshes the full assembly-job list and points every existing job view model at the new
    /// list; jobs added later pick it up through AddNewJob.
    /// </summary>
    public async Task ReloadJobs()
    {
        _assemblyJobs = await _assemblyJobService.Search(new AssemblyJobFilter
        {
            Skip = 0,
            Take = int.MaxValue
        });

        foreach (var vm in Jobs)
        {
            vm.AssemblyJobs = _assemblyJobs;
        }
    }
}
