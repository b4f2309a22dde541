/*
 * Edits an assembly job template in a dialog: an optional Id from the view params loads the job,
 * and its tasks are copied into an observable list. Manual tasks picked from a paged search are
 * added to that list without duplicates. Every name change starts a server uniqueness check that
 * feeds the name's validation. Saving writes the list back to the model, stores it through the
 * service and hands the model to the dialog's result, while cancel hands back null.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ManualTask;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;


namespace OMS.ViewModels.WorkOrder.AssemblyJob;

public class AssemblyJobEditViewModel : EditViewModel<AssemblyJobDto>
{
    private readonly ManualTaskService _manualTaskService;
    private readonly AssemblyJobService _assemblyJobService;
    /// <summary>
    /// Set from the "Id" view param; null means a new job with nothing to load.
    /// </summary>
    private long? _id;

    /// <summary>
    /// Starts true so the unique rule does not report an error before any server check has
    /// answered.
    /// </summary>
    private bool _isNameUnique = true;
    private ManualTaskDto _manualTask;
    private ObservableRangeCollection<ManualTaskDto> _manualTasks;
    private ObservableCollection<AssemblyJobTaskDto> _tasks;

    public AssemblyJobEditViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger,
        ManualTaskService manualTaskService, AssemblyJobService assemblyJobService) : base(validationManager,
        viewParams,
        navigationManager, messenger)
    {
        _manualTaskService = manualTaskService;
        _assemblyJobService = assemblyJobService;
    }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchManualTasksCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchManualTasksCommand, SearchManualTasks);

    public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand => GetAsyncCommand<
        AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

    public DelegateCommand CancelDialogCommand =>
        GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

    public DelegateCommand RemoveTaskCommand =>
        GetCommand<DelegateCommand, AssemblyJobTaskDto>(() => RemoveTaskCommand, RemoveTask);

    #endregion

    #region Properties

    public long? Id { get => _id; set => SetProperty(() => Id, ref _id, value); }

    public bool IsNameUnique { get => _isNameUnique; set => SetProperty(() => IsNameUnique, ref _isNameUnique, value); }

    /// <summary>
    /// Required comes first; the unique rule then reads IsNameUnique, which ValidateNameUnique
    /// sets.
    /// </summary>
    [RequiredRule]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    public string Name
    {
        get => Model.Name;
        set
        {
            SetProperty(() => Name, () => Model.Name, Model, value);
            // The check is started without being awaited, so the setter returns at once and
            // validation updates when the server answers.
            _ = ValidateNameUnique();
        }
    }

    public string Description => Model.Description;

    /// <summary>
    /// The setter never stores the value; TryAddManualTask adds it to Tasks and clears the
    /// selection, so picking a task acts as an "add" step.
    /// </summary>
    public ManualTaskDto ManualTask { get => _manualTask; set => TryAddManualTask(value); }

    public ObservableRangeCollection<ManualTaskDto> ManualTasks { get => _manualTasks; set => SetProperty(() => ManualTasks, ref _manualTasks, value); }

    public ObservableCollection<AssemblyJobTaskDto> Tasks { get => _tasks; set => SetProperty(() => Tasks, ref _tasks, value); }        

    #endregion

    #region Methods    

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // Without an "Id" parameter, _id stays null.
        if (ViewParams.HasValue<long?>("Id"))
        {
            _id = ViewParams.Get<long?>("Id");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        if (_id.HasValue)
        {
            // Replaces the model from the base initialisation with the stored job.
            Model = await _assemblyJobService.Load(_id.Value);
        }

        // A null model or an empty task list still yields an empty collection, so Tasks is not
        // null after initialisation, which TryAddManualTask and RemoveTask depend on.
        if (Model?.Tasks is { Count: > 0 })
        {
            Tasks = new ObservableCollection<AssemblyJobTaskDto>(Model.Tasks);
        }
        else
        {
            Tasks = new ObservableCollection<AssemblyJobTaskDto>();
        }

        return result;
    }

    private async Task<bool> SearchManualTasks(SearchFilterModel filter)
    {
        var manualTasks = await _manualTaskService.Search(filter);

        // Skip 0 replaces the list; later pages are appended to the same collection.
        if (filter.Skip == 0)
        {
            ManualTasks = new ObservableRangeCollection<ManualTaskDto>(manualTasks);
        }
        else
        {
            ManualTasks.AddRange(manualTasks);
        }

        return manualTasks.Any();
    }

    private void TryAddManualTask(ManualTaskDto task)
    {
        if (task == null)
        {
            return;
        }

        // Duplicates are checked by ManualTask.Id. For example, picking task 5 twice adds one row.
        if (Tasks.All(x => x.ManualTask.Id != task.Id))
        {
            Tasks.Add(new AssemblyJobTaskDto { ManualTask = task });
        }

        // The backing field is cleared and the change is raised, so the picker shows no selection
        // and the same task can be picked again.
        _manualTask = null;

        RaisePropertyChanged(() => ManualTask);
    }

    private void RemoveTask(AssemblyJobTaskDto task)
    {
        if (Tasks.Contains(task))
        {
            Tasks.Remove(task);
        }
    }

    private async Task ValidateNameUnique()
    {
        // An empty name counts as unique, so only the required rule reports it and no server call
        // is made.
        if (string.IsNullOrEmpty(Name))
        {
            IsNameUnique = true;

            Validate(() => Name);

            return;
        }

        // Sends the model's own Id along with the name, then re-validates Name and refreshes the
        // commands so save availability follows the result.
        IsNameUnique = await _assemblyJobService.IsTemplateNameUnique(Model.Id, Name);
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Stores the template with the tasks of the list and takes the stored id onto the model, which
    /// the dialog hands back to its opener.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // Edits were made only to the observable Tasks collection, so they are copied onto the
        // model before it is sent.
        Model.Tasks = Tasks.ToList();
        Model.Id = await _assemblyJobService.Save(Model);
        NavigationManager.ReloadData(this);

        return true;
    }

    private async Task<bool> SaveDialog(BaseDialogContent dialog)
    {
        // Runs the base save flow with no window; the result is set only when the save succeeds.
        bool result = await Save(null);

        if (result)
        {
            dialog?.DialogContainer?.SetResult(Model);
        }

        return result;
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        // A null result lets the opener tell a cancel apart from a saved model.
        dialog?.DialogContainer?.SetResult(null);
    }

    #endregion
}
