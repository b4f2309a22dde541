/*
 * A filterable, paged list of simple work orders built on ListViewModel. It collects filter inputs
 * from bindable properties and copies them into Filter before each search. Each result becomes a
 * row view model, and the job lists for the rows are then fetched in the background. Users in the
 * Production role start with, and reset to, a filter on their own account. Paged lookups fill the
 * manual task, customer and user pickers. Opening a job shows a modal editor and then refreshes
 * the list.
 */
using System;
using System.Collections.Generic;
using MireDex.Client.Commands;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Remote.Services.User;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.SimpleWorkOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.View.Core.Controls.Dialog;

using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ManualTask;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Models.Shared.WorkOrder.Simple.Filters;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder.Simple;

namespace OMS.ViewModels.SaleOrder.SimpleWorkOrder;

public class SimpleWorkOrderListViewModel : ListViewModel<SimpleWorkOrderListDto, SimpleWorkOrderFilter, SimpleWorkOrderListItemViewModel>
{
    private readonly SimpleWorkOrderService _service;
    private readonly ManualTaskService _manualTaskService;
    private readonly CustomerService _customerService;
    private readonly UserService _userService;
    private readonly SecurityManager _securityManager;

    /// <summary>
    /// These fields hold the filter inputs only. They reach the query when ApplySearchParams copies
    /// them into Filter.
    /// </summary>
    private DateTime? _dueDate;
    private ManualTaskDto _manualTask;
    private CustomerShortDto _customer;
    private string _saleOrderNumber;
    private string _workOrderNumber;
    private ObservableRangeCollection<ManualTaskDto> _manualTasks;
    private ObservableRangeCollection<CustomerShortDto> _customers;

    private UserModel _user;
    /// <summary>
    /// Set only during initialisation for Production users and null otherwise. ClearFilter restores
    /// User to this value, not to null.
    /// </summary>
    private UserModel _defaultUser;
    private ObservableRangeCollection<UserModel> _users;
    private string _jobNumber;

    /// <summary>
    /// Defaults to All, and ClearFilter resets it to All.
    /// </summary>
    private SimpleWorkOrderStatus _status = SimpleWorkOrderStatus.All;
    public SimpleWorkOrderListViewModel(ViewParams viewParams, SimpleWorkOrderService service,
        NavigationManager navigationManager, Messenger messenger, ManualTaskService manualTaskService,
        CustomerService customerService, UserService userService,
        SecurityManager securityManager) :
        base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _manualTaskService = manualTaskService;
        _customerService = customerService;
        _userService = userService;
        _securityManager = securityManager;
    }


    #region public commands
    /// <summary>
    /// Each command is created on first access through GetAsyncCommand, keyed by the property
    /// expression passed in.
    /// </summary>
    public AsyncDelegateCommand<SimpleWorkOrderJobListDto> OpenJobCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SimpleWorkOrderJobListDto>, SimpleWorkOrderJobListDto>(() => OpenJobCommand,
            OpenJob);

    public AsyncDelegateCommand<SearchFilterModel> SearchManualTasksCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchManualTasksCommand,
            SearchManualTasks);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchCustomersCommand,
            SearchCustomers);

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchUsersCommand,
            SearchUsers);
    #endregion


    public override string NoItemsMessage => "No Workorders";


    #region public properties
    public DateTime? DueDate { get => _dueDate; set { _dueDate = value; RaisePropertyChanged(() => DueDate); } }

    public ManualTaskDto ManualTask { get => _manualTask; set { _manualTask = value; RaisePropertyChanged(() => ManualTask); } }
    public ObservableRangeCollection<ManualTaskDto> ManualTasks { get => _manualTasks; set { _manualTasks = value; RaisePropertyChanged(() => ManualTasks); } }
    public CustomerShortDto Customer { get => _customer; set { _customer = value; RaisePropertyChanged(() => Customer); } }
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }
    public string SaleOrderNumber { get => _saleOrderNumber; set { _saleOrderNumber = value; RaisePropertyChanged(() => SaleOrderNumber); } }
    public string WorkOrderNumber { get => _workOrderNumber; set { _workOrderNumber = value; RaisePropertyChanged(() => WorkOrderNumber); } }
    public string JobNumber { get => _jobNumber; set { _jobNumber = value; RaisePropertyChanged(() => JobNumber); } }
    public SimpleWorkOrderStatus Status { get => _status; set { _status = value; RaisePropertyChanged(() => Status); } }
    public UserModel User { get => _user; set { _user = value; RaisePropertyChanged(() => User); } }
    public ObservableRangeCollection<UserModel> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }

    #endregion


    protected override async Task<bool> InitializeInternal()
    {
        // Production users get their own user record loaded and preselected as the User filter.
        // This happens before base initialisation runs.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Production))
        {
            // apply filter to currently sign in user.
            _defaultUser = await _userService.Get(_securityManager?.CurrentUser?.Id);
            User = _defaultUser;
            RaisePropertyChanged(()=>User);
        }
        return await base.InitializeInternal();
    }

    protected override IEnumerable<SimpleWorkOrderListItemViewModel> MapSearchResultToItems(
        IEnumerable<SimpleWorkOrderListDto> items)
    {
        // Each row receives the shared service so it can load its own jobs. A null result set maps
        // to null rather than an empty list.
        return items?.Select(x => new SimpleWorkOrderListItemViewModel(x, _service)).ToList();
    }


    /// <summary>
    /// The concat flag is not consulted; only the rows passed in concatItems get their jobs loaded.
    /// </summary>
    protected override Task ActionAfterLoad(bool concat, IEnumerable<SimpleWorkOrderListItemViewModel> concatItems)
    {
        if (concatItems == null)
            return Task.CompletedTask;

        foreach (var concatItem in concatItems)
        {
            // Forget starts each LoadJobs without awaiting it, so the loads run concurrently. The
            // method returns immediately, and rows get their Jobs as each call finishes.
            concatItem.LoadJobs().Forget();
        }

        return Task.CompletedTask;
    }


    protected override void ApplySearchParams()
    {
        // The base parameters are applied first, then the filter fields are overwritten here. An
        // unselected task, customer or user passes a null id.
        base.ApplySearchParams();

        Filter.DueDate = DueDate;
        Filter.ManualTaskId = ManualTask?.Id;
        Filter.CustomerId = Customer?.Id;
        Filter.SaleOrderNumber = SaleOrderNumber;
        Filter.WorkOrderNumber = WorkOrderNumber;
        Filter.JobNumber = JobNumber;
        Filter.Status = Status;
        Filter.UserId = User?.Id;
    }


    /// <summary>
    /// Resets every input to its default, with User going back to _defaultUser, so Production users
    /// keep their own filter. It then reruns the search.
    /// </summary>
    protected override async Task ClearFilter()
    {
        DueDate = null;
        ManualTask = null;
        Customer = null;
        SaleOrderNumber = null;
        WorkOrderNumber = null;
        JobNumber = null;
        Status = SimpleWorkOrderStatus.All;
        User = _defaultUser;

        await Search(true);
    }


    #region async methods
    /// <summary>
    /// This paging pattern is shared by the three lookups. Skip 0 means a fresh query and replaces
    /// the collection, while a later page is appended. For example, Skip 0 with 20 hits creates a
    /// collection of 20, and Skip 20 with 0 hits adds nothing and returns false.
    /// </summary>
    private async Task<bool> SearchManualTasks(SearchFilterModel filter)
    {
        var tasks = await _manualTaskService.Search(filter);
        
        if (filter.Skip == 0)
            ManualTasks = new ObservableRangeCollection<ManualTaskDto>(tasks);
        else
            ManualTasks.AddRange(tasks);

        return tasks.Any();
    }

    /// <summary>
    /// Same replace-or-append paging as SearchManualTasks, using a search by customer name.
    /// </summary>
    private async Task<bool> SearchCustomers(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter);

        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        else
            Customers.AddRange(customers);

        return customers.Any();
    }
    
    private async Task<bool> SearchUsers(SearchFilterModel filter)
    {
        // The generic search filter is turned into a name filter and then into the UserFilter type
        // the user service expects.
        var users = await _userService.Search(filter.GetNameFilter().GetFilter<UserFilter>());

        if (filter.Skip == 0)
            Users = new ObservableRangeCollection<UserModel>(users);
        else
            Users.AddRange(users);

        return users.Any();
    }

    private async Task<bool> OpenJob(SimpleWorkOrderJobListDto job)
    {
        // Opens a modal dialog for the job's editor, passing job.Id.Value (this throws if Id is
        // null). After the dialog closes, the whole list is refreshed so edits show, and the
        // method always returns true.
        await new DialogControl<object>(typeof(SimpleWorkOrderJobEditControl)).ShowDialog(job.Id.Value, "Job Details");
        await RefreshData();
        return true;
    }
    #endregion
}
