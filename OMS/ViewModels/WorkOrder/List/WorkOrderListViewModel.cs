/*
 * Drives a searchable list of work orders. The user's filter fields (number, order number,
 * statuses, item, template) are copied into the WorkOrderFilter before each search, and each
 * result DTO becomes a row view model resolved from the container. After initialization it listens
 * for work order add and delete messages and reloads the data on either. Clearing the filter
 * resets the fields, picks either the three open statuses or all four including Closed depending
 * on ShowAllStatusesByDefault, and runs a fresh search. Templates for the template picker are
 * loaded page by page from the work order service.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.WorkOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.WorkOrder;
using OMS.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.WorkOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.Resources;
using FilterModel = OMS.Domain.Models.Filter.SearchFilterModel;

namespace OMS.ViewModels.WorkOrder.List;
using Dictionary = OMS.Resources.Dictionary;
using WorkOrderModel = OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel;

public class WorkOrderListViewModel : ListViewModel<WorkOrderListItemDto, WorkOrderFilter, WorkOrderListItemViewModel>
{
    #region Private fields

    private string _number;
    private string _orderNumber;

    private readonly WorkOrderService _workOrderService;
    private readonly NavigationExplorer _explorer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    /// <summary>
    /// Set by a host such as a detailed panel; rows call its RaiseCanExecuteChanged when their
    /// selection changes.
    /// </summary>
    private WeakReferenceEx<BaseViewModel> _parentViewModel;
    private bool _selectAll;

    /// <summary>
    /// Statuses preselected on clear when ShowAllStatusesByDefault is false; _allStatuses adds
    /// Closed.
    /// </summary>
    private readonly IList<WorkOrderStatus> _defaultStatuses = new List<WorkOrderStatus> {WorkOrderStatus.NotStarted, WorkOrderStatus.InProcess, WorkOrderStatus.Paused};
    private readonly IList<WorkOrderStatus> _allStatuses = new List<WorkOrderStatus> { WorkOrderStatus.NotStarted, WorkOrderStatus.InProcess, WorkOrderStatus.Paused, WorkOrderStatus.Closed };

    private ObservableCollection<WorkOrderStatus> _selectedStatuses;
    private ObservableRangeCollection<NameDto> _templates;
    private NameDto _selectedTemplate;

    #endregion

    public WorkOrderListViewModel(ViewParams viewParams, WorkOrderService workOrderService,
        NavigationExplorer explorer, Messenger messenger, ColumnSelectorViewModel columnSelector,
        NavigationManager navigationManager, ITransactionNavigationHelper transactionNavigationHelper,
        SearchItemViewModel searchItemViewModel) :
        base(viewParams, workOrderService, navigationManager, messenger)
    {
        _workOrderService = workOrderService;
        _explorer = explorer;
        _transactionNavigationHelper = transactionNavigationHelper;

        ColumnSelector = columnSelector;

        SearchItemViewModel = searchItemViewModel;
        // The item search reports to this list and gets IsNotNeedRefresh set at construction.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
    }

    #region Commands

    public DelegateCommand OpenTransactionCommand =>
        GetCommand<DelegateCommand, NameDto>(() => OpenTransactionCommand, OpenTransaction);
    public AsyncDelegateCommand<FilterModel> SearchTemplateByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<FilterModel>, FilterModel>(() => SearchTemplateByNameCommand,
            SearchTemplateByName);

    #endregion

    #region Properties

    public SearchItemViewModel SearchItemViewModel { get; }
    public BaseViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
    }

    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            RaisePropertyChanged(() => SelectAll);
        }
    }

    /// <summary>
    /// Set by the host before initialization and copied into the filter on every search.
    /// </summary>
    public bool ExcludeNotLandedCostItems { get; set; }
    public bool ShowAllStatusesByDefault { get; set; }

    public string Number
    {
        get => _number;
        set
        {
            _number = value;
            RaisePropertyChanged(() => Number);
        }
    }

    public ObservableCollection<WorkOrderStatus> SelectedStatuses
    {
        get => _selectedStatuses;
        set
        {
            _selectedStatuses = value;
            RaisePropertyChanged(() => SelectedStatuses);
        }
    }

    public string OrderNumber
    {
        get => _orderNumber;
        set
        {
            _orderNumber = value;
            RaisePropertyChanged(() => OrderNumber);
        }
    }

    public NameDto SelectedTemplate
    {
        get => _selectedTemplate;
        set
        {
            _selectedTemplate = value;
            RaisePropertyChanged(() => SelectedTemplate);
        }
    }

    public ObservableRangeCollection<NameDto> Templates
    {
        get => _templates;
        set
        {
            _templates = value;
            RaisePropertyChanged(() => Templates);
        }
    }

    public override string NoItemsMessage => Dictionary.l_workOrdersNotFound;

    #endregion

    #region Override methods

    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();
        // These names become column selector items in this order, and the selector is initialized
        // under the WorkOrders key.
        var columnNames = new[]
        {
            @"Number",
            @"Source #",
            @"Item Name",
            @"Description",
            @"Ordered Qty",
            @"Received Qty",
            @"Status",
            @"Template"
        };

        foreach (var columnName in columnNames)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(columnName);
            items.Add(item);
        }

        return await ColumnSelector.Init(items, "WorkOrders");
    }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        // The work order editor's save and delete reload the list.
        Messenger.Register<WorkOrderModel>(EventMessageTypes.AddedWorkOrder, AddedWorkOrder, this);
        Messenger.Register<long?>(EventMessageTypes.WorkOrderDeleted, WorkOrderDeleted, this);
        return result;
    }

    protected override void ShowEditDialog()
    {
        // A new order is opened as a work order; an existing one loads its own type.
        ViewParams["InputParameter"] = WorkOrderType.Regular;
        _explorer.ShowWorkOrder();
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.Number = Number;
        Filter.OrderNumber = OrderNumber;
        // A fresh list on every search, so statuses from the previous search never carry over; it
        // stays empty when no status is selected.
        Filter.Statuses = new List<int>();
        // Item and template ids are null when nothing is chosen.
        Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
        Filter.TemplateId = SelectedTemplate?.Id;
        Filter.ExcludeNotLandedCostItems = ExcludeNotLandedCostItems;

        if (SelectedStatuses?.Count > 0)
        {
            foreach (var status in SelectedStatuses)
                Filter.Statuses.Add((int)status);
        }
    }

    protected override async Task ClearFilter()
    {
        Number = null;
        OrderNumber = null;
        SelectedTemplate = null;

        // For example, with ShowAllStatusesByDefault true, as the detailed panel sets it, Closed
        // work orders appear after a clear; otherwise only NotStarted, InProcess and Paused are
        // selected.
        if (ShowAllStatusesByDefault)
        {
            SelectedStatuses = new ObservableCollection<WorkOrderStatus>(_allStatuses.ToList());
        }
        else
        {
            SelectedStatuses = new ObservableCollection<WorkOrderStatus>(_defaultStatuses.ToList());
        }

        SearchItemViewModel.Clear();
        await Search(true);
    }

    protected override IEnumerable<WorkOrderListItemViewModel> MapSearchResultToItems(
        IEnumerable<WorkOrderListItemDto> items)
    {
        // Select is deferred, so each enumeration of the result resolves and initializes new row
        // instances; initialization starts without awaiting, and the row's Model is set after it.
        return items.Select(x =>
        {
            var workOrderListItemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<WorkOrderListItemViewModel>();
            workOrderListItemViewModel.Initialize().Forget();
            workOrderListItemViewModel.ParentViewModel = this;
            workOrderListItemViewModel.Model = x;
            return workOrderListItemViewModel;
        });
    }

    /// <summary>
    /// Both message handlers ignore the payload and reload the whole list without awaiting.
    /// </summary>
    private void AddedWorkOrder(WorkOrderModel model)
    {
        RefreshData().Forget();
    }

    private void WorkOrderDeleted(long? workOrderId)
    {
        RefreshData().Forget();
    }

    private void OpenTransaction(NameDto model)
    {
        // Source orders without an id are ignored; otherwise navigation starts by business object
        // type and id without awaiting.
        if (model == null || model.Id == null) return;
        _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id).Forget();
    }

    private async Task<bool> SearchTemplateByName(FilterModel filter)
    {
        var templates = await _workOrderService.SearchShortTemplates(filter);

        // A Skip of 0 is the first page, which replaces the list; later pages are appended. The
        // result is true only when this page returned at least one template.
        if (filter.Skip == 0)
        {
            Templates = new ObservableRangeCollection<NameDto>(templates);
        }
        else
        {
            Templates.AddRange(templates);
        }

        return templates != null && templates.Count > 0;
    }

    #endregion
}
