/*
 * Drives the filtered, paged list of simple work order tasks and the lookups behind its filter
 * fields. Four search commands fill the manual task, customer, assembly job and user choice lists.
 * Each one replaces its list on the first page and appends on later pages. Users in the IT role
 * start with themselves as the user filter, and clearing the filters restores that default.
 * Opening a task loads its full record, shows it in a modal dialog and reloads the list once the
 * dialog closes.
 */
using System;
using System.Linq;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ManualTask;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Models.Shared.WorkOrder.Simple.Filters;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums.WorkOrder.Simple;
using OMS.UserControls.Workorder.Simple.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.SaleOrder.SimpleWorkOrder.Tasks;

public class SimpleWorkOrderTaskListViewModel : ListViewModel<SimpleWorkOrderTaskListDto,
    SimpleWorkOrderTaskFilter, SimpleWorkOrderTaskListDto>
{
    private readonly SimpleWorkOrderService _service;
    private readonly ManualTaskService _manualTaskService;
    private readonly CustomerService _customerService;
    private readonly AssemblyJobService _assemblyJobService;
    private readonly UserService _userService;
    private readonly SecurityManager _securityManager;
    /// <summary>
    /// Stays null unless the current user has the IT role; ClearFilter resets User to this value,
    /// so only IT users keep a preset user filter.
    /// </summary>
    private UserModel _defaultUser;

    public SimpleWorkOrderTaskListViewModel(
        MireDex.Client.Utils.ViewParams viewParams,
        SimpleWorkOrderService service,
        NavigationManager navigationManager,
        Messenger messenger,
        SearchItemViewModel searchItemViewModel,
        ManualTaskService manualTaskService,
        CustomerService customerService,
        AssemblyJobService assemblyJobService,
        UserService userService,
        SecurityManager securityManager) : base(
        viewParams,
        service,
        navigationManager,
        messenger)
    {
        _service = service;
        _manualTaskService = manualTaskService;
        _customerService = customerService;
        _assemblyJobService = assemblyJobService;
        _userService = userService;
        _securityManager = securityManager;

        // The shared item-search child is told its parent is this list, and IsNotNeedRefresh is
        // set on it.
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
    }

    /// <summary>
    /// These four commands supply the choice lists of the filter fields; each wraps a method below
    /// that takes a SearchFilterModel carrying search text, Skip and Take.
    /// </summary>
    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchManualTasksCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchManualTasksCommand,
            SearchManualTasks);

    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchCustomersCommand,
            SearchCustomers);

    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchAssemblyJobsCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchAssemblyJobsCommand, SearchAssemblyJobs);

    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand =>
        GetAsyncCommand<SearchFilterModel>(() => SearchUsersCommand, SearchUsers);

    public MireDex.Client.Commands.AsyncDelegateCommand<SimpleWorkOrderTaskListDto> OpenTaskCommand =>
        GetAsyncCommand<SimpleWorkOrderTaskListDto>(() => OpenTaskCommand, OpenTask);

    public SearchItemViewModel SearchItemViewModel { get; }

    public override string NoItemsMessage => "No Workorder Tasks";

    public DateTime? DueDate { get; private set; }

    public ManualTaskDto ManualTask { get; private set; }

    public ObservableRangeCollection<ManualTaskDto> ManualTasks { get; private set; }

    /// <summary>
    /// None is the value ClearFilter sets back, used here as the no-status filter state.
    /// </summary>
    public SimpleWorkOrderTaskStatus Status { get; private set; } = SimpleWorkOrderTaskStatus.None;

    public CustomerShortDto Customer { get; private set; }

    public ObservableRangeCollection<CustomerShortDto> Customers { get; private set; }

    public string SaleOrderNumber { get; private set; }

    public string WorkOrderNumber { get; private set; }

    public AssemblyJobListDto AssemblyJob { get; private set; }

    public ObservableRangeCollection<AssemblyJobListDto> AssemblyJobs { get; private set; }

    public UserModel User { get; private set; }

    public ObservableRangeCollection<UserModel> Users { get; private set; }

    protected override async System.Threading.Tasks.Task<bool> InitializeInternal()
    {
        // Only for IT-role users is the full user record loaded and set as the User filter, before
        // the base initialization runs with that filter already in place.
        if (_securityManager.CurrentUser.Roles.Contains(OMS.Shared.Common.Enums.UserRoles.IT))
        {
            var userLoadResult = await _userService.Get(_securityManager?.CurrentUser?.Id);
            _defaultUser = userLoadResult;
            User = _defaultUser;

            RaisePropertyChanged(() => User);
        }

        return await base.InitializeInternal();
    }

    /// <summary>
    /// Search results already have the list item type, so they pass through unchanged.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<SimpleWorkOrderTaskListDto> MapSearchResultToItems(
        System.Collections.Generic.IEnumerable<SimpleWorkOrderTaskListDto> items)
    {
        return items;
    }

    /// <summary>
    /// Resets every filter field, but the user filter goes back to the IT default rather than null,
    /// and then runs a fresh search.
    /// </summary>
    protected override async System.Threading.Tasks.Task ClearFilter()
    {
        DueDate = null;
        Status = SimpleWorkOrderTaskStatus.None;
        Customer = null;
        SaleOrderNumber = null;
        WorkOrderNumber = null;
        RaisePropertyChanged(() => DueDate);
        RaisePropertyChanged(() => SaleOrderNumber);
        RaisePropertyChanged(() => WorkOrderNumber);

        SearchItemViewModel?.Clear();

        AssemblyJob = null;
        User = _defaultUser;
        ManualTask = null;

        // The true argument is passed to Search after the reset, so the list is reloaded with the
        // cleared filters.
        await Search(true);
    }

    /// <summary>
    /// Manual tasks take the SearchFilterModel unchanged; with Skip 0 the list is rebuilt and
    /// announced, and a later page is appended to the existing collection.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> SearchManualTasks(SearchFilterModel filter)
    {
        var result = await _manualTaskService.Search(filter);

        if (filter.Skip == 0)
        {
            ManualTasks = new ObservableRangeCollection<ManualTaskDto>(result);
            RaisePropertyChanged(() => ManualTasks);
        }
        else
        {
            ManualTasks.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Same paging pattern as SearchManualTasks: the customer name search takes the filter directly
    /// and returns whether the page had rows.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> SearchCustomers(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            RaisePropertyChanged(() => Customers);
        }
        else
        {
            Customers.AddRange(result);
        }

        return result.Any();
    }

    private async System.Threading.Tasks.Task<bool> SearchAssemblyJobs(SearchFilterModel filter)
    {
        // Assembly jobs and users, unlike the two lookups above, turn the generic filter into a
        // name filter of their own filter type before searching.
        var result = await _assemblyJobService.Search(NameFilter.GetFilter<AssemblyJobFilter>(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            AssemblyJobs = new ObservableRangeCollection<AssemblyJobListDto>(result);
            RaisePropertyChanged(() => AssemblyJobs);
        }
        else
        {
            AssemblyJobs.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// The user lookup follows the same replace-on-Skip-0, append-otherwise pattern and returns
    /// whether this page had rows.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> SearchUsers(SearchFilterModel filter)
    {
        var result = await _userService.Search(NameFilter.GetFilter<UserFilter>(filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserModel>(result);
            RaisePropertyChanged(() => Users);
        }
        else
        {
            Users.AddRange(result);
        }

        return result.Any();
    }

    private async System.Threading.Tasks.Task<bool> OpenTask(SimpleWorkOrderTaskListDto task)
    {
        // The list row is a summary, so the full task is fetched by its Id; Id.Value throws if the
        // row has no Id.
        var editObjLoadResult = await _service.GetTask(task.Id.Value);

        var dialog = new DialogControl<object>(typeof(SimpleWorkOrderTaskDialog));

        await dialog.ShowDialog(editObjLoadResult);
        
        // The list is reloaded after the dialog closes, whatever happened inside it, so edits made
        // there show up in the rows.
        await RefreshData();

        return true;
    }
}
