/*
 * Drives the production-line schedule list screen: it turns on-screen filter fields into a
 * ProductionLineScheduleFilter, searches through ProductionSchedulingService, and wraps each
 * result row in a ProductionLineScheduleListItemViewModel. The selected tab (Request, Scheduled,
 * Production, Closed) decides which column layout key is used and which commands may run, and
 * every tab change reloads the data. Row actions read the checked rows or, when none is checked,
 * the focused SelectedModel, then call a service or open a child panel or another screen. Most
 * child screens and panels receive their arguments through the shared ViewParams dictionary, so
 * keys must be written before the Show call that reads them. Messenger events and the optional
 * DoAfterSearch callback let other screens and panels trigger or follow a refresh.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule.Common.Enums;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Measurements;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Schedule.Production.ProductionSchedule.SchedulePanel;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.Remote.Services.Reports;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Remote.Services.Customer;
using OMS.Schedule.Common.Models;
using OMS.Remote.Services.Schedule.Common;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Production.Models;
using OMS.Shared.Common.Enums.WorkOrder;
using System.Text.Json;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CompleteProduction;
using OMS.Remote.Services.Dictionaries;
using OMS.Client.Data;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Server.ApiResponse.Shared;
using DevExpress.XtraReports.UI;
using System.IO;
using OMS.ViewModels.Reports;
using WorkOrderModel = OMS.Domain.Models.WorkOrder.ProductionLine.WorkOrderModel;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule
{
    /// <summary>
    /// The list view model for production-line schedule rows: ListViewModel supplies the search,
    /// paging, Items, SelectedModel and Filter plumbing, and this class adds tab handling, filters
    /// and row actions.
    /// </summary>
    public class ProductionLineScheduleListViewModel : ListViewModel<ProductionLineScheduleListItemModel, ProductionLineScheduleFilter, ProductionLineScheduleListItemViewModel>
    {
        /// <summary>
        /// The three child panels get this view model as their ParentViewModel in the constructor;
        /// DestroyInternal destroys and clears CreateProductionRequestPanelViewModel and
        /// SchedulingPanelViewModel.
        /// </summary>
        public CreateProductionRequestPanelViewModel CreateProductionRequestPanelViewModel { get; private set; }

        public ProductionLineSchedulingPanelViewModel SchedulingPanelViewModel { get; private set; }
        public CompleteProductionPanelViewModel CompleteProductionPanel { get; private set; }

        private readonly ProductionSchedulingService _service;
        private readonly WorkOrderRawMaterialReportService _rawMaterialReportService;
        private readonly CustomerService _customerService;
        private readonly INavigationExplorer _navigationExplorer;
        private readonly ScheduleService _scheduleService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly DialogHelper _dialogHelper;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;
        private readonly WorkOrderService _workOrderService;

        /// <summary>
        /// Backing value for SelectAll; it is recomputed in SelectionChanged and reset in
        /// ClearFilter, and SelectAll has no setter of its own.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Written only by SetSelectedTab, and only after the column layout switch has succeeded,
        /// so the tab and the column key stay in step.
        /// </summary>
        private ProductionLineScheduleTabs _selectedTab;
        private ScheduleDaysCounter _counter;
        private DateRange _dateRange;
        private string _schedulingNumber;
        private string _orderNumber;
        private string _workOrderNumber;
        /// <summary>
        /// Lookup lists for the customer and warehouse pickers; each is replaced on the first page
        /// of a search and appended to on later pages.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _customer;
        private string _customerPo;
        private DateRange _dateRequested;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private ObservableRangeCollection<WarehouseDto> _productionWarehouses;
        private WarehouseDto _selectedProductionWarehouse;

        /// <summary>
        /// Stores the injected services and links each child view model back to this one through
        /// ParentViewModel, so the panels and the item search can call back into the list.
        /// </summary>
        public ProductionLineScheduleListViewModel(ViewParams viewParams,
            ProductionSchedulingService service, WorkOrderRawMaterialReportService rawMaterialReportService,
            NavigationManager navigationManager, Messenger messenger,
            ColumnSelectorViewModel columnSelector, CustomerService customerService,
            INavigationExplorer navigationExplorer,
            ProductionLineSchedulingPanelViewModel productionLineSchedulingPanelViewModel, CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel, CompleteProductionPanelViewModel completeProductionPanel,
            ScheduleService scheduleService, SearchItemViewModel searchItemViewModel, ITransactionNavigationHelper transactionNavigationHelper,
            DialogHelper dialogHelper, WarehouseService warehouseService, CompanySettingsProvider companySettingsProvider, MessageDialog messageDialog,
            WorkOrderService workOrderService)
            : base(viewParams, service, navigationManager, messenger)
        {
            ColumnSelector = columnSelector;
            _service = service;
            _rawMaterialReportService = rawMaterialReportService;
            _customerService = customerService;
            _navigationExplorer = navigationExplorer;
            _scheduleService = scheduleService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _dialogHelper = dialogHelper;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;

            SchedulingPanelViewModel = productionLineSchedulingPanelViewModel;
            // Links must be set here, before any panel is shown, because the panels reach this
            // list only through ParentViewModel.
            SchedulingPanelViewModel.ParentViewModel = this;

            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;

            CreateProductionRequestPanelViewModel = createProductionRequestPanelViewModel;
            CreateProductionRequestPanelViewModel.ParentViewModel = this;

            CompleteProductionPanel = completeProductionPanel;
            CompleteProductionPanel.ParentViewModel = this;

            _messageDialog = messageDialog;
            _workOrderService = workOrderService;
        }

        /// <summary>
        /// The work order of the row being scheduled, loaded when its scheduling panel opens; null
        /// for a row without a work order.
        /// </summary>
        public WorkOrderModel WorkOrder { get; private set; }

        /// <summary>
        /// Runs once after the next search has mapped its rows (the scheduling panel closes itself
        /// this way after the list refreshes).
        /// </summary>
        public Action DoAfterSearch { get; set; }

        /// <summary>
        /// Runs the base mapping step first and then the one-shot DoAfterSearch action, returning
        /// the base result unchanged.
        /// </summary>
        protected override async Task<bool> ActionAfterMapping(IList<ProductionLineScheduleListItemViewModel> items)
        {
            var result = await base.ActionAfterMapping(items);

            // The action is copied and the property cleared before it is invoked, so it runs at
            // most once, and an action that sets a new DoAfterSearch is not wiped out by this
            // clearing.
            var doAfterSearch = DoAfterSearch;
            DoAfterSearch = null;
            doAfterSearch?.Invoke();

            return result;
        }

        #region Commands

        /// <summary>
        /// Paged lookup for the customer picker; see SearchCustomersByName for how pages replace or
        /// extend Customers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public DelegateCommand LinkWorkOrderCommand => GetCommand(() => LinkWorkOrderCommand, LinkWorkOrder);

        /// <summary>
        /// Enabled only while at least one row is checked, although DeleteRequests itself can also
        /// fall back to the focused row.
        /// </summary>
        public SimpleAsyncDelegateCommand DeleteRequestsCommand => GetAsyncCommand(() => DeleteRequestsCommand, DeleteRequests, () => Items.Count(x => x.Selected) > 0);

        public DelegateCommand CreateProductionRequestCommand => GetCommand(() => CreateProductionRequestCommand, CreateProductionRequest);

        public SimpleAsyncDelegateCommand ScheduleRequestCommand => GetAsyncCommand(() => ScheduleRequestCommand, ScheduleRequest, CanScheduleRequest);

        /// <summary>
        /// Needs a focused row with both a SchedulingId and a RequestId; on the Request tab the row
        /// must have no scheduled quantity yet, and on every other tab it must already have one.
        /// </summary>
        public SimpleAsyncDelegateCommand ScheduleCommand => GetAsyncCommand(() => ScheduleCommand, ScheduleAsync, () => SelectedModel?.Model?.SchedulingId != null && SelectedModel?.Model?.RequestId != null
            && ((SelectedTab == ProductionLineScheduleTabs.Request && SelectedModel?.Model?.SchedQty == null) || (SelectedTab != ProductionLineScheduleTabs.Request && SelectedModel?.Model?.SchedQty != null)));

        /// <summary>
        /// Shares the can-execute rule of ScheduleRequestCommand, so re-scheduling is enabled under
        /// the same conditions as scheduling a request.
        /// </summary>
        public SimpleAsyncDelegateCommand ReScheduleCommand => GetAsyncCommand(() => ReScheduleCommand, ReSchedule, CanScheduleRequest);

        public DelegateCommand SetupTemplateCommand => GetCommand(() => SetupTemplateCommand, SetupTemplate);

        /// <summary>
        /// Enabled when a row is focused, or else when at least one row is checked.
        /// </summary>
        public DelegateCommand CompleteProductionCommand => GetCommand(() => CompleteProductionCommand, this.CompleteProduction, CanCompleteProduction);

        /// <summary>
        /// These navigation commands take their argument from the command parameter, not from the
        /// selected row.
        /// </summary>
        public DelegateCommand OpenWorkorderCommand => GetCommand(() => OpenWorkorderCommand, (long x) => OpenWorkorder(x));

        public DelegateCommand OpenFlowDetailsCommand => GetCommand(() => OpenFlowDetailsCommand, (long? x) => OpenFlowDetails(x));

        public DelegateCommand OpenOrderCommand => GetCommand(() => OpenOrderCommand, (NameDto x) => OpenSaleOrder(x));

        public DelegateCommand OpenTransactionCommand => GetCommand(() => OpenTransactionCommand, (NameDto x) => OpenTransaction(x));

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchProductionWarehouseByNameCommand => GetAsyncCommand(() => SearchProductionWarehouseByNameCommand, SearchProductionWarehouses);
        #endregion

        #region Properties

        /// <summary>
        /// Both downloads filter by InputModel rather than by the on-screen fields.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public SimpleAsyncDelegateCommand DownloadRawMaterialReportCommand => GetAsyncCommand(() => DownloadRawMaterialReportCommand, DownloadRawMaterialReport);

        /// <summary>
        /// Derived from SelectedTab, so SetSelectedTab raises a change for it whenever the tab
        /// changes.
        /// </summary>
        public bool IsRawMaterialReportButtonVisible => SelectedTab != ProductionLineScheduleTabs.Closed;

        public bool SelectAll => _selectAll;

        /// <summary>
        /// Setting the tab starts an asynchronous switch and returns at once; reading the property
        /// right after a set may still give the old tab until the column layout switch completes,
        /// and the tab stays unchanged if that switch returns false.
        /// </summary>
        public ProductionLineScheduleTabs SelectedTab
        {
            get => _selectedTab;
            // Forget starts the task without awaiting it, so a bound setter does not block the UI
            // thread.
            set => SetSelectedTab(value).Forget();
        }

        public ScheduleDaysCounter Counter => _counter;

        /// <summary>
        /// The filter properties below store the value and raise a change on every set, with no
        /// equality check; their values reach the search only through ApplySearchParams.
        /// </summary>
        public DateRange DateRange
        {
            get => _dateRange;
            set
            {
                _dateRange = value;
                RaisePropertyChanged(nameof(DateRange));
            }
        }

        public DateRange DateRequested
        {
            get => _dateRequested;
            set
            {
                _dateRequested = value;
                RaisePropertyChanged(nameof(DateRequested));
            }
        }

        public string SchedulingNumber
        {
            get => _schedulingNumber;
            set
            {
                _schedulingNumber = value;
                RaisePropertyChanged(nameof(SchedulingNumber));
            }
        }

        public string OrderNumber
        {
            get => _orderNumber;
            set
            {
                _orderNumber = value;
                RaisePropertyChanged(nameof(OrderNumber));
            }
        }

        public string WorkOrderNumber
        {
            get => _workOrderNumber;
            set
            {
                _workOrderNumber = value;
                RaisePropertyChanged(nameof(WorkOrderNumber));
            }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(nameof(Customers));
            }
        }

        public CustomerShortDto Customer
        {
            get => _customer;
            set
            {
                _customer = value;
                RaisePropertyChanged(nameof(Customer));
            }
        }

        public string CustomerPO
        {
            get => _customerPo;
            set
            {
                _customerPo = value;
                RaisePropertyChanged(nameof(CustomerPO));
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(nameof(Warehouses));
            }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set
            {
                _selectedWarehouse = value;
                RaisePropertyChanged(nameof(SelectedWarehouse));
            }
        }

        public ObservableRangeCollection<WarehouseDto> ProductionWarehouses
        {
            get => _productionWarehouses;
            set
            {
                _productionWarehouses = value;
                RaisePropertyChanged(nameof(ProductionWarehouses));
            }
        }

        public WarehouseDto SelectedProductionWarehouse
        {
            get => _selectedProductionWarehouse;
            set
            {
                _selectedProductionWarehouse = value;
                RaisePropertyChanged(nameof(SelectedProductionWarehouse));
            }
        }

        /// <summary>
        /// Read from company settings in InitializeInternal; true when work-order ticket labels use
        /// the secondary description.
        /// </summary>
        public bool ShowSecondaryDescription { get; set; }
        #endregion

        #region SearchProperties

        public SearchItemViewModel SearchItemViewModel { get; }
        /// <summary>
        /// Filter passed in from another screen through ViewParams; it seeds the tab, item and
        /// warehouse on load and is also what the Excel and raw material downloads send.
        /// </summary>
        public ProductionLineScheduleFilter InputModel { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Called by a row when its check box changes; it keeps SelectAll and the enabled state of
        /// selection-based commands in line with the rows.
        /// </summary>
        public void SelectionChanged(ProductionLineScheduleListItemViewModel viewModel)
        {
            // All returns true for an empty sequence, so with no rows SelectAll becomes true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, false);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// New searches sort in descending order by default.
        /// </summary>
        protected override void InitFilterParams()
        {
            Filter.OrderDirection = OrderDirection.Descending;
        }

        /// <summary>
        /// Takes the InputModel handed over by another screen, if one is present.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<ProductionLineScheduleFilter>("InputModel"))
            {
                InputModel = ViewParams.Get<ProductionLineScheduleFilter>("InputModel");
                // The key is removed once read so that a later refresh does not apply it again;
                // InputModel itself keeps its last value.
                ViewParams.RemoveParams("InputModel");
            }
        }

        /// <summary>
        /// Re-reads view parameters when the screen is refreshed: base parameters, then InputModel,
        /// then the asynchronous parts that load the item and warehouse.
        /// </summary>
        protected override async Task RefreshViewParamsInternal()
        {
            // The base implementation is called explicitly because the override below handles only
            // InputModel.
            base.InitViewParamsInternal();

            InitViewParamsInternal();
            await InitViewParamsInternalEx();
        }

        /// <summary>
        /// Applies InputModel to the screen; it does nothing when no InputModel has been received.
        /// </summary>
        protected async Task InitViewParamsInternalEx()
        {
            if (InputModel != null)
            {
                // The tab switch runs without being awaited, so the item and warehouse loads below
                // proceed while the tab change and its refresh are still in progress.
                SelectedTab = InputModel.Tab;

                await SearchItemViewModel.SetItemIdAsync(InputModel.ItemId);

                // The warehouse is fetched by id so the picker can show a full WarehouseDto rather
                // than just the id.
                if (InputModel.WarehouseId != null)
                {
                    var warehouse = await _warehouseService.Get(InputModel.WarehouseId.Value);
                    SelectedWarehouse = warehouse;
                }
            }
        }

        /// <summary>
        /// Applies any incoming InputModel and reads company settings before the base
        /// initialization, so the first search already sees them.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InitViewParamsInternalEx();
            var companySettings = await _companySettingsProvider.Get();
            // Example: a WorkOrderTicketLabelDescriptionType of SecondaryDescription sets
            // ShowSecondaryDescription to true; any other value sets it to false.
            ShowSecondaryDescription = companySettings.WorkOrderTicketLabelDescriptionType == WorkOrderTicketLabelDescriptionType.SecondaryDescription;
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Copies every on-screen filter field into Filter just before a search runs; fields edited
        /// after this call take effect only on the next search.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.Tab = SelectedTab;
            // A null date range sends null for both its start and end, which leaves that range
            // unfiltered.
            Filter.StartDate = DateRange?.StartDate;
            Filter.EndDate = DateRange?.EndDate;
            Filter.SchedulingNumber = SchedulingNumber;
            Filter.OrderNumber = OrderNumber;
            Filter.WorkOrderNumber = WorkOrderNumber;
            Filter.CustomerId = Customer?.Id;
            Filter.CustomerPO = CustomerPO;
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.WarehouseId = SelectedWarehouse?.Id;
            Filter.ProductionWarehouseId = SelectedProductionWarehouse?.Id;
            Filter.StartDateRequested = DateRequested?.StartDate;
            Filter.EndDateRequested = DateRequested?.EndDate;
        }

        /// <summary>
        /// Resets every filter field except the selected tab, clears the select-all state, and then
        /// searches again with the cleared values.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            DateRange = null;
            OrderNumber = null;
            WorkOrderNumber = null;
            Customer = null;
            CustomerPO = null;
            SchedulingNumber = null;
            DateRequested = null;
            SelectedWarehouse = null;
            SelectedProductionWarehouse = null;

            // The backing field is set directly because SelectAll has no setter, so the change has
            // to be raised by hand.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // The search runs after every field is cleared, so ApplySearchParams copies only empty
            // values into Filter.
            await Search();
        }

        /// <summary>
        /// Each result is wrapped in a fresh row view model linked back to this list; because
        /// Select is lazy, new row view models are created each time the returned sequence is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<ProductionLineScheduleListItemViewModel> MapSearchResultToItems(IEnumerable<ProductionLineScheduleListItemModel> items)
        {
            return items.Select(x =>
            {
                // Row view models come from the dependency locator, so their own dependencies are
                // injected and not built here.
                var result = DependencyLocatorBase.Initialize<ProductionLineScheduleListItemViewModel>();

                result.Model = x;
                result.ParentViewModel = this;
                // Row initialization is started but not awaited, so rows may appear before their
                // own initialization completes.
                result.Initialize().Forget();

                return result;
            });
        }

        /// <summary>
        /// Builds the full column list once; the third argument of Map is a condition that reads
        /// SelectedTab each time it is evaluated, so the column rules follow the current tab.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var items = new List<ColumnSelectorItemViewModel>
            {
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Scheduling #", true, () => SelectedTab != ProductionLineScheduleTabs.Request),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order #", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Workorder #", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Date Requested", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer PO", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Description", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Requested Qty", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("UOM", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Ordered", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipped", true, () => SelectedTab != ProductionLineScheduleTabs.Request),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Unsched. Qty", true, () => SelectedTab == ProductionLineScheduleTabs.Request),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Sched. Qty", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Ready to Ship", true, () => SelectedTab != ProductionLineScheduleTabs.Request),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("In Production", true, () => SelectedTab != ProductionLineScheduleTabs.Request),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipping Date", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Due in days", true, () => SelectedTab == ProductionLineScheduleTabs.Scheduled || SelectedTab == ProductionLineScheduleTabs.Production),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Stock Status", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Purchase Order #", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Expected from PO", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Need to Produce", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Available from WorkOrder", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Flow", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("IR #", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Production Store", true),
                DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", true)
            };

            // The layout starts under the Request tab key; ChangeTabColumnSelector moves it to the
            // key of whatever tab is chosen later.
            return await ColumnSelector.Init(items, "ProductionLineScheduleListColumnsRequestTab");
        }

        /// <summary>
        /// Switches the column layout first and commits the new tab only if that switch succeeds,
        /// then raises the dependent properties and reloads the rows.
        /// </summary>
        private async Task SetSelectedTab(ProductionLineScheduleTabs value)
        {
            // Setting the same tab again does nothing, so it neither resets the columns nor
            // triggers a reload.
            if (SelectedTab != value && await ChangeTabColumnSelector(value))
            {
                _selectedTab = value;
                RaisePropertyChanged(nameof(SelectedTab));
                RaisePropertyChanged(nameof(IsRawMaterialReportButtonVisible));
                await RefreshData();
            }
        }

        /// <summary>
        /// Maps a tab to its stored column layout key; Request, and any value not listed below,
        /// uses the Request tab key.
        /// </summary>
        private Task<bool> ChangeTabColumnSelector(ProductionLineScheduleTabs tab)
        {
            string key = "ProductionLineScheduleListColumnsRequestTab";

            if (tab == ProductionLineScheduleTabs.Scheduled)
            {
                key = "ProductionLineScheduleListColumnsScheduleTab";
            }
            else if (tab == ProductionLineScheduleTabs.Production)
            {
                key = "ProductionLineScheduleListColumnsProductionTab";
            }
            else if (tab == ProductionLineScheduleTabs.Closed)
            {
                key = "ProductionLineScheduleListColumnsClosedTab";
            }

            // Every column is marked as shown before the key changes, so columns hidden on the
            // previous tab do not stay hidden under the new layout.
            foreach (var column in ColumnSelector.Columns)
            {
                column.SetShow(true);
            }

            // The returned flag decides whether SetSelectedTab commits the tab change.
            return ColumnSelector.SetNewTableKey(key);
        }

        /// <summary>
        /// Destroys the child panels and clears their references after the base cleanup, then drops
        /// the messenger subscriptions.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (SearchItemViewModel != null)
            {
                SearchItemViewModel.ParentViewModel = null;
                // When SearchItemViewModel is set, the request panel is destroyed and nulled here,
                // so the null check below skips it.
                CreateProductionRequestPanelViewModel.Destroy();
                CreateProductionRequestPanelViewModel = null;
            }

            if (CreateProductionRequestPanelViewModel != null)
            {
                CreateProductionRequestPanelViewModel.Destroy();
                CreateProductionRequestPanelViewModel = null;
            }

            if (SchedulingPanelViewModel != null)
            {
                SchedulingPanelViewModel.Destroy();
                SchedulingPanelViewModel = null;
            }

            // Both subscriptions made in AttachEvents are unregistered here.
            Messenger.Unregister(EventMessageTypes.ProductionScheduleListRefreshData, this);
            Messenger.Unregister(EventMessageTypes.WorkorderSaved, this);
        }

        /// <summary>
        /// Both messages only reload the list; their payloads are ignored, so any work-order save
        /// or refresh request causes a full reload.
        /// </summary>
        protected override void AttachEvents()
        {
            Messenger.Register<object>(EventMessageTypes.ProductionScheduleListRefreshData, x =>
            {
                RefreshData().Forget();
            }, this);

            Messenger.Register<long>(EventMessageTypes.WorkorderSaved, x =>
            {
                RefreshData().Forget();
            }, this);
            
            base.AttachEvents();
        }

        #endregion
        
        /// <summary>
        /// Paged customer lookup for the picker; it returns whether the page held any customers.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var foundCustomers = await _customerService.SearchCustomersByName(filter);

            // A Skip of zero marks a new search, so the list is replaced; any other Skip is a
            // further page and is appended to the existing list.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(foundCustomers);
            }
            else
            {
                Customers.AddRange(foundCustomers);
            }

            // Example: a page of 20 customers returns true, while an empty page returns false.
            return foundCustomers.Any();
        }

        /// <summary>
        /// Opens the focused row's existing work order or, when it has none, starts a new regular
        /// work order linked to the row's request.
        /// </summary>
        private void LinkWorkOrder()
        {
            // Navigation reads ViewParams, so the keys must be written before ShowWorkOrder is
            // called.
            if (SelectedModel.Model.WorkorderId.HasValue)
            {
                ViewParams["Id"] = SelectedModel.Model.WorkorderId.Value;
            }
            else
            {
                // With no work order yet, the request id goes in as the link and the type is set
                // to Regular for the new work order.
                ViewParams["LinkedOrderId"] = SelectedModel.Model.RequestId;
                ViewParams["InputParameter"] = WorkOrderType.Regular;
            }

            _navigationExplorer.ShowWorkOrder();
        }

        private void OpenWorkorder(long workOrderId)
        {
            ViewParams["Id"] = workOrderId;
            _navigationExplorer.ShowWorkOrder();
        }

        /// <summary>
        /// Opens the flow details dialog for a scheduling id; a null id does nothing.
        /// </summary>
        private void OpenFlowDetails(long? schedulingId)
        {
            if (schedulingId == null)
            {
                return;
            }
            
            ViewParams["Id"] = schedulingId;
            _navigationExplorer.ShowFlowDetailsDialog();

        }
        
        /// <summary>
        /// Opens the sale order named by the row; a missing order or order id does nothing.
        /// </summary>
        private void OpenSaleOrder(NameDto saleOrder)
        {
            if (saleOrder?.Id == null)
            {
                return;
            }

            ViewParams["Id"] = saleOrder.Id;
            _navigationExplorer.ShowSaleOrder();
        }


        /// <summary>
        /// Asks for confirmation, deletes the production line requests behind the checked rows,
        /// then reloads the list.
        /// </summary>
        private async Task DeleteRequests()
        {
            if (!await _dialogHelper.ShowConfirmationDeleteDialog())
            {
                return;
            }

            // When nothing is checked, the focused row is checked so that it becomes the target of
            // the delete.
            if (SelectedModel != null && Items.All(x => !x.Selected))
            {
                SelectedModel.SetSelection(true);
            }

            var items = Items.Where(x => x.Selected).ToList();
            // Only rows linked to sale orders contribute their RequestId; example: three checked
            // rows of which two are linked send two ids.
            var ticketIds = items.Where(x => x.LinkedToSaleOrders).Select(x => x.Model.RequestId.Value).ToList();

            await _scheduleService.DeleteProductionLineRequests(ticketIds);
            await RefreshData();
        }

        /// <summary>
        /// Opens the request panel with an empty item list and the ProductionLine flag set.
        /// </summary>
        private void CreateProductionRequest()
        {
            var inputModel = new CreateProductionRequestInputModel() { Items = new List<NameQtyDescriptionDto>(), ProductionLine = true };

            CreateProductionRequestPanelViewModel.Show(inputModel);
        }

        /// <summary>
        /// Collects the checked rows, or the focused row when none is checked, and opens the
        /// complete production panel for their schedulings.
        /// </summary>
        private void CompleteProduction()
        {
            var items = Items.Where(x => x.Selected).ToList();

            // The focused row is used only as a fallback; checked rows take precedence over it.
            if (items.Count == 0 && SelectedModel != null)
            {
                items.Add(SelectedModel);
            }

            // The panel reads the scheduling ids of the rows from ViewParams rather than from the
            // argument to Show, so this key has to be set before Show is called.
            ViewParams["InputParameter"] = items.Where(x => x.Model.SchedulingId.HasValue).Select(x => x.Model.SchedulingId.Value).ToList();

            CompleteProductionPanel.Show(null);
        }

        /// <summary>
        /// A focused row is enough on its own; without one, at least one checked row is required.
        /// </summary>
        private bool CanCompleteProduction()
        {
            if (SelectedModel == null)
            {
                return Items.Count(x => x.Selected) > 0;
            }

            return true;
        }

        /// <summary>
        /// Sends the checked rows, or the focused row when none is checked, to be scheduled after
        /// confirmation, then reloads the list.
        /// </summary>
        private async Task ScheduleRequest()
        {
            var items = Items.Where(x => x.Selected).ToList();

            // Fallback to the focused row when nothing is checked, the same rule as
            // CompleteProduction.
            if (items.Count == 0 && SelectedModel != null)
            {
                items.Add(SelectedModel);
            }

            // Any row with validation errors stops the whole batch before the confirmation dialog
            // is shown.
            if (items.Any(x => x.HasErrors))
            {
                return;
            }

            var createDialogResult = await _dialogHelper.ShowConfirmationDialog(Messages.scheduleQuestion);

            if (!createDialogResult)
            {
                return;
            }

            // Rows without a RequestId are skipped; each row sends its typed quantity and date.
            await _service.CreateProductionLineSchedulingsAsync(items.Where(x => x.Model.RequestId.HasValue).Select(x => x.Model).ToList());

            await RefreshData();
        }

        /// <summary>
        /// Re-schedules the checked rows after validation and confirmation, then reloads the list.
        /// </summary>
        private async Task ReSchedule()
        {
            // Unlike ScheduleRequest, the focused row is not added when nothing is checked.
            var items = Items.Where(x => x.Selected).ToList();

            if (items.Any(x => x.HasErrors))
            {
                return;
            }

            var createDialogResult = await _dialogHelper.ShowConfirmationDialog(Messages.reScheduleQuestion);

            if (!createDialogResult)
            {
                return;
            }

            // Each checked row sends its scheduling, typed quantity and date.
            await _service.ReScheduleProductionLine(items.Select(x => x.Model).ToList());

            await RefreshData();
        }

        /// <summary>
        /// Shared can-execute rule for scheduling and re-scheduling: checked rows must be free of
        /// errors, and the focused row must carry the values that its tab requires.
        /// </summary>
        private bool CanScheduleRequest()
        {
            var items = Items.Where(x => x.Selected).ToList();

            if (items.Count > 0)
            {
                if (items.Any(x => x.HasErrors))
                {
                    return false;
                }
            }

            // Without a focused row the result is false, even when valid rows are checked.
            if (SelectedModel != null)
            {
                if (SelectedTab == ProductionLineScheduleTabs.Request && SelectedModel.SchedQty.HasValue)
                {
                    return true;
                }

                // Outside the Request tab a shipping date is also needed; example: SchedQty 50
                // with no ShippingDate gives false, while SchedQty 50 with a ShippingDate gives
                // true.
                if (SelectedTab != ProductionLineScheduleTabs.Request && SelectedModel.SchedQty.HasValue)
                {
                    return SelectedModel.ShippingDate.HasValue;
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the scheduling panel for the focused row and then reloads the list.
        /// </summary>
        private async Task ScheduleAsync()
        {
            ViewParams["Id"] = SelectedModel.Model.SchedulingId.Value;
            // The work order is loaded before Show so the panel can read it from WorkOrder; a row
            // without a work order leaves WorkOrder null.
            WorkOrder = SelectedModel.Model.WorkorderId is long workOrderId
                ? await _workOrderService.Get(workOrderId)
                : null;
            SchedulingPanelViewModel.Show(null);

            // Show is not awaited, so this reload starts as soon as the panel has been asked to
            // open.
            await RefreshData();
        }

        /// <summary>
        /// A null Id opens a new work order, and the Production type makes it a production
        /// template.
        /// </summary>
        private void SetupTemplate()
        {
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = WorkOrderType.Production;
            _navigationExplorer.ShowWorkOrder();
        }

        /// <summary>
        /// Opens the transaction by its business object type and id without waiting for the
        /// navigation to finish.
        /// </summary>
        private void OpenTransaction(NameDto dto)
        {
            _transactionNavigationHelper.OpenTransaction(dto.BusinessObjectType, dto.Id).Forget();
        }

        /// <summary>
        /// Lets the user pick a file, then saves the server-built Excel report for the current tab
        /// into it, showing either success or an error message.
        /// </summary>
        private async Task ExportExcel()
        {
            try
            {
                SaveFileDialog fileDialog = new SaveFileDialog();

                // Each tab maps to a word in the suggested file name; a tab not listed leaves it
                // empty.
                string tabName = "";

                if (this.SelectedTab == ProductionLineScheduleTabs.Request)
                {
                    tabName = "Request";
                }
                else if (this.SelectedTab == ProductionLineScheduleTabs.Scheduled)
                {
                    tabName = "Schedule";
                }
                else if (this.SelectedTab == ProductionLineScheduleTabs.Production)
                {
                    tabName = "Production";
                }
                else if (this.SelectedTab == ProductionLineScheduleTabs.Closed)
                {
                    tabName = "Closed";
                }

                // The suggested name is built from the local date in MM_dd_yyyy format and the tab
                // word, such as ProductionLinesSchedule_<date>_tab_Request.xlsx.
                fileDialog.FileName = $"ProductionLinesSchedule_{DateTime.UtcNow.ToLocalTime().ToString("MM_dd_yyyy")}_tab_{tabName}.xlsx";

                fileDialog.Filter = ResourceManager.GetString("excel_file_type")!;

                // ShowDialog returns true only when the user confirms; cancelling skips the
                // download, although the finally block still calls HideLoading.
                bool? result = fileDialog.ShowDialog();

                if (result == true)
                {

                    ShowLoading();

                    // The export sends InputModel, not the Filter built from the on-screen fields.
                    using (Stream fileStream = await _service.BuildProductionLineScheduleExcelReport(InputModel))
                    {
                        // File.Create overwrites any existing file at the chosen path.
                        using (var fs = File.Create(fileDialog.FileName))
                        {
                            await fileStream.CopyToAsync(fs);
                        }
                    }

                    ShowSuccessInfo(Messages.wasSavedSuccessfully);
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialog, the request or the file write all end here and are shown
                // with the exception message.
                _messageDialog.Show(Messages.unableToSave_sBecause_s.Format(Messages.excel_file, ex.Message), Messages.error, MessageType.Error, System.Windows.MessageBoxButton.OK);
            }
            finally
            {
                // The loading state is cleared on success, on failure and on cancel alike.
                HideLoading();
            }
        }

        /// <summary>
        /// Saves the raw material requirements PDF for InputModel to a file the user picks; nothing
        /// happens if the dialog is cancelled.
        /// </summary>
        private async Task DownloadRawMaterialReport()
        {
            SaveFileDialog fileDialog = new SaveFileDialog();

            fileDialog.Filter = ResourceManager.GetString("pdf_file_type")!;

            bool? result = fileDialog.ShowDialog();

            // The try block starts only after the dialog is confirmed, so a cancel neither shows
            // nor hides the loading state.
            if (result == true)
            {
                try
                {
                    ShowLoading();
                
                    // The report is filtered by InputModel, the same as the Excel export.
                    using var stream = await _rawMaterialReportService.GetWorkOrderRawMaterialRequirementsPdfReport(new WorkOrderRawMaterialsRequestDto { Filter = InputModel });
                   

                    // File.Create overwrites any existing file at the chosen path.
                    using (var fs = File.Create(fileDialog.FileName))
                    {
                        await stream.CopyToAsync(fs);
                    }
                    
                    ShowSuccessInfo(Messages.wasSavedSuccessfully);
                }
                catch (Exception ex)
                {
                    // Unlike ExportExcel, this method reports errors through DialogHelper rather
                    // than MessageDialog.
                    _dialogHelper.ShowErrorDialog(Messages.unableToSave_sBecause_s.Format(Messages.pdf_file, ex.Message));
                }
                finally
                {
                    HideLoading();
                }
            }
        }

        /// <summary>
        /// Thin wrappers over the base Wait and the message dialog, shared by both download
        /// methods.
        /// </summary>
        private void ShowLoading() => Wait(true);

        private void HideLoading() => Wait(false);

        private void ShowSuccessInfo(string message) => _messageDialog.Show(message, MessageType.Info);

        /// <summary>
        /// File dialog filters by resource key.
        /// </summary>
        private static class ResourceManager
        {
            /// <summary>
            /// Unknown keys return null; the null-forgiving operator at the call sites only
            /// silences the compiler warning.
            /// </summary>
            public static string GetString(string name) => name switch
            {
                "excel_file_type" => "Excel Files (*.xlsx)|*.xlsx",
                "pdf_file_type" => "PDF Files (*.pdf)|*.pdf",
                _ => null
            };
        }

        #region Warehouses

        /// <summary>
        /// Paged lookup for the warehouse picker; a Skip of zero replaces Warehouses and later
        /// pages append to it, and it returns whether the page held any warehouses.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var foundCustomers = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(foundCustomers);
            }
            else
            {
                Warehouses.AddRange(foundCustomers);
            }

            return foundCustomers.Any();
        }
        
        /// <summary>
        /// Same search and paging rule as SearchWarehouses, with the same search arguments, but it
        /// fills the list for the production warehouse picker.
        /// </summary>
        private async Task<bool> SearchProductionWarehouses(SearchFilterModel filter)
        {
            var foundCustomers = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);

            if (filter.Skip == 0)
            {
                ProductionWarehouses = new ObservableRangeCollection<WarehouseDto>(foundCustomers);
            }
            else
            {
                ProductionWarehouses.AddRange(foundCustomers);
            }

            return foundCustomers.Any();
        }
        #endregion     
    }
}
