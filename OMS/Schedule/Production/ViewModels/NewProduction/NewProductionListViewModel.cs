/*
 * Backs the new-production list screen. It turns filter inputs into a NewProductionFilter, fills
 * per-status and per-station counters, and runs bulk actions on the selected rows. During
 * initialization, status options are built from every NewProductionStatus value and station
 * options come from the station service. ApplySearchParams copies the selected options and the
 * other inputs into Filter, and RefreshCounters writes counts back onto those same option objects.
 * Four lookup searches page their results into bound collections. Auto-receive, label printing,
 * the size report and the barcode export each start by collecting ids from the selected row
 * models.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Schedule.Production;
using OMS.Models.Schedule.Production.Enums;
using OMS.Models.Schedule.Production.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Markers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources.Label.ProductionAssemblyLabel;
using OMS.Schedule.Helpers.Report;
using OMS.Schedule.Production.Services;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionMarkeredRequestPanel.Helpers;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;

namespace OMS.Schedule.Production.ViewModels.NewProduction
{
    public partial class NewProductionListViewModel : ListViewModel<NewProductionListItemModel,NewProductionFilter, NewProductionListItemViewModel>, IListViewModelWithStatuses
    {
        private readonly ProductionSchedulingService _service;
        private readonly CustomerService _customerService;
        private readonly ItemService _itemService;
        private readonly WorkOrderStationService _workOrderStationService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MarkerService _markerService;
        private readonly CreateProductionMarkeredRequestReportHelper _createProductionMarkeredRequestReportHelper;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly ReportDataSourceService _reportService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly MessageDialog _messageDialog;
        private readonly DialogHelper _dialogHelper;

        /// <summary>
        /// Backing fields for the filter inputs and lookup lists. ApplySearchParams reads them
        /// through their properties, and ClearFilter resets most of them directly.
        /// </summary>
        private CustomerShortDto _customer;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<SellingItemModel> _searchItems;
        private SellingItemModel _selectedSearchItem;
        private bool _selectAll;
        private string _customerPo;
        private string _batchNumber;
        private string _orderNumber;
        private DateRange _dateRange;
        /// <summary>
        /// Starts true and is recomputed only by CheckSelection, which reports true both when every
        /// status is selected and when none is.
        /// </summary>
        private bool _allProductionStatusesSelected = true;
        private IList<StatusViewModel<NewProductionStatus>> _productionStatuses;
        private IList<FilterCounterViewModel<NameDescriptionDto>> _workOrderStations;
        private NameDescriptionDto _selectedItemSet;
        private ObservableRangeCollection<NameDescriptionDto> _itemSets;
        private MarkerShortDto _selectedMarker;
        private ObservableRangeCollection<MarkerShortDto> _markers;

        public NewProductionListViewModel(
            ViewParams viewParams,
            ProductionSchedulingService service,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            ItemService itemService,
            WorkOrderStationService workOrderStationService,
            ITransactionNavigationHelper transactionNavigationHelper,
            MarkerService markerService,
            CreateProductionMarkeredRequestReportHelper createProductionMarkeredRequestReportHelper,
            ProductionDoorStickerLabelService productionDoorStickerLabelService,
            ReportDataSourceService reportService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            MessageDialog messageDialog,
            DialogHelper dialogHelper
        ) : base(viewParams, service, navigationManager, messenger)
        {
            _service = service;
            _customerService = customerService;
            _itemService = itemService;
            _workOrderStationService = workOrderStationService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _markerService = markerService;
            _createProductionMarkeredRequestReportHelper = createProductionMarkeredRequestReportHelper;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _reportService = reportService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _messageDialog = messageDialog;
            _dialogHelper = dialogHelper;

            // The base list uses this selector, and InitColumnPicker fills it with this screen's
            // columns.
            ColumnSelector = DependencyLocatorBase.Resolve<ColumnSelectorViewModel>();
        }

        /// <summary>
        /// Each search command takes a SearchFilterModel page (Search, Skip, Take) and returns
        /// whether that page had results. A paging lookup can use that to stop asking for more.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand(
                () => SearchCustomersByNameCommand,
                SearchCustomersByName
            );
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
            GetAsyncCommand(
                () => SearchItemsByNameCommand,
                SearchItemsByNameAsync
            );

        /// <summary>
        /// Enabled only while CanAutoReceive finds a selected row that is not Completed.
        /// </summary>
        public SimpleAsyncDelegateCommand AutoReceiveCommand =>
            GetAsyncCommand(
                () => AutoReceiveCommand,
                AutoReceive,
                CanAutoReceive
            );

        /// <summary>
        /// The parameter is expected to be a NameDto carrying a business object type and id.
        /// </summary>
        public DelegateCommand OpenTransactionCommand =>
            GetCommand(
                () => OpenTransactionCommand,
                OpenTransaction
            );

        public AsyncDelegateCommand<SearchFilterModel> SearchItemSetsCommand =>
            GetAsyncCommand(
                () => SearchItemSetsCommand,
                SearchItemSets
            );

        public AsyncDelegateCommand<SearchFilterModel> SearchMarkersCommand =>
            GetAsyncCommand(
                () => SearchMarkersCommand,
                SearchMarkers
            );

        /// <summary>
        /// Both label commands share CanPrintLabel, so they enable as soon as any row is selected,
        /// even if no row has printable lines.
        /// </summary>
        public SimpleAsyncDelegateCommand PrintLabelWithPriceCommand =>
            GetAsyncCommand(
                () => PrintLabelWithPriceCommand,
                PrintLabelWithPrice,
                CanPrintLabel
            );

        public SimpleAsyncDelegateCommand PrintLabelWithoutPriceCommand =>
            GetAsyncCommand(
                () => PrintLabelWithoutPriceCommand,
                PrintLabelWithoutPrice,
                CanPrintLabel
            );

        /// <summary>
        /// The size report command receives the hosting control as its parameter, and so does its
        /// enable check.
        /// </summary>
        public DelegateCommand SaveSizeReportCommand =>
            GetCommand(
                () => SaveSizeReportCommand,
                SaveSizeReport,
                CanSaveSizeReport
            );

        public SimpleAsyncDelegateCommand ExportItemBarcodesCommand =>
            GetAsyncCommand(
                () => ExportItemBarcodesCommand,
                ExportItemBarcodes
            );

        /// <summary>
        /// True when at least one status option is ticked. A null status list gives false instead
        /// of throwing.
        /// </summary>
        public bool CanUnselectAllProductionStatuses => 
            ProductionStatuses?.Where(x => x.Selected).Any() == true;

        public bool AllProductionStatusesSelected => _allProductionStatusesSelected;

        /// <summary>
        /// Status options bound to the filter panel. Their Selected flags feed
        /// Filter.ProductionStatuses and their Counter values come from RefreshCounters.
        /// </summary>
        public IList<StatusViewModel<NewProductionStatus>> ProductionStatuses
        {
            get => _productionStatuses;
            set
            {
                _productionStatuses = value;
                RaisePropertyChanged(() => ProductionStatuses);
            }
        }

        /// <summary>
        /// Station options whose selection feeds Filter.WorkOrderStationIds and whose Count is
        /// filled by RefreshCounters.
        /// </summary>
        public IList<FilterCounterViewModel<NameDescriptionDto>> WorkOrderStations
        {
            get => _workOrderStations;
            set
            {
                _workOrderStations = value;
                RaisePropertyChanged(() => WorkOrderStations);
            }
        }

        public bool SelectAll => _selectAll;

        public DateRange DateRange { get => _dateRange; set { _dateRange = value; RaisePropertyChanged(() => DateRange); } }

        public CustomerShortDto Customer { get => _customer; set { _customer = value; RaisePropertyChanged(() => Customer); } }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        public ObservableRangeCollection<SellingItemModel> SearchItems
        {
            get => _searchItems;
            set
            {
                _searchItems = value;
                RaisePropertyChanged(() => SearchItems);
            }
        }

        public SellingItemModel SelectedSearchItem { get => _selectedSearchItem; set { _selectedSearchItem = value; RaisePropertyChanged(() => SelectedSearchItem); } }

        public string CustomerPO { get => _customerPo; set { _customerPo = value; RaisePropertyChanged(() => CustomerPO); } }

        public string BatchNumber { get => _batchNumber; set { _batchNumber = value; RaisePropertyChanged(() => BatchNumber); } }

        public string OrderNumber { get => _orderNumber; set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); } }

        public NameDescriptionDto SelectedItemSet { get => _selectedItemSet; set { _selectedItemSet = value; RaisePropertyChanged(() => SelectedItemSet); } }

        public ObservableRangeCollection<NameDescriptionDto> ItemSets
        {
            get => _itemSets;
            set
            {
                _itemSets = value;
                RaisePropertyChanged(() => ItemSets);
            }
        }

        public MarkerShortDto SelectedMarker { get => _selectedMarker; set { _selectedMarker = value; RaisePropertyChanged(() => SelectedMarker); } }

        public ObservableRangeCollection<MarkerShortDto> Markers
        {
            get => _markers;
            set
            {
                _markers = value;
                RaisePropertyChanged(() => Markers);
            }
        }

        /// <summary>
        /// Builds the column list for the column picker and hands it to ColumnSelector under the
        /// "Production List" name. Fourteen columns are registered, each mapped with true as its
        /// second argument.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();

            vm.Map("AO #", true);
            columns.Add(vm);


            // A new item is resolved before every Map call, so each column is configured on the
            // instance returned by that call.
            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Order #", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Batch #", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Item Set", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Marker", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Item", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Customer PO", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Customer", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Qty", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("WorkOrder Stations", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Prod. Sched. Date", true);
            columns.Add(vm);


            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("WorkOrder", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Received Qty", true);
            columns.Add(vm);

            vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map("Production Status", true);
            columns.Add(vm);

            // The Init result becomes this method's result.
            return await ColumnSelector.Init(columns, "Production List", true);
        }

        /// <summary>
        /// Builds both filter option lists before the base initialization runs. ApplySearchParams
        /// and RefreshCounters enumerate both lists, so they must exist by then.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // ProductionStatuses
            ProductionStatuses = ((NewProductionStatus[])Enum.GetValues(typeof(NewProductionStatus)))
                .Select(c => new StatusViewModel<NewProductionStatus>
                {
                    Value = c,
                    ParentViewModel = this
                })
                .ToList();

            // Work Order Stations
            var stations = await _workOrderStationService.GetAll();
            // Each station DTO is wrapped with this view model as its parent. Its Count stays at
            // whatever the wrapper starts with until RefreshCounters runs.
            WorkOrderStations = stations
                .Select(x => new FilterCounterViewModel<NameDescriptionDto>(
                    this,
                    x
                ))
                .ToList();

            // Returns whatever the base initialization reports.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Pre-fills filters from navigation parameters. A "InputFilterParams" filter contributes
        /// only its batch number, and a non-empty "InputParameter" string becomes the order number.
        /// </summary>
        protected override void InitFilterParams()
        {
            var inputFilter = ViewParams.Get<NewProductionFilter>("InputFilterParams");
            if (inputFilter != null)
            {
                // Writing the field and then raising the change notification updates the bound box
                // the same way the setter would.
                _batchNumber = inputFilter.BatchNumber;
                RaisePropertyChanged(() => BatchNumber);
            }

            var parameter = ViewParams.Get<string>("InputParameter");
            if (!string.IsNullOrEmpty(parameter))
            {
                _orderNumber = parameter;
                RaisePropertyChanged(() => OrderNumber);
            }
        }

        /// <summary>
        /// Wraps each result model in a freshly resolved row view model linked back to this list.
        /// The Select is deferred, so rows are created when the caller enumerates the result, and
        /// new ones again on any further enumeration.
        /// </summary>
        protected override IEnumerable<NewProductionListItemViewModel> MapSearchResultToItems(IEnumerable<NewProductionListItemModel> items)
        {
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.Resolve<NewProductionListItemViewModel>();

                vm.ParentViewModel = this;
                vm.Model = x;

                return vm;
            });
        }

        /// <summary>
        /// Loads status and station counts for the current Filter, so it reflects whatever
        /// ApplySearchParams last wrote.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var counters = await _service.LoadNewProductionCounters(Filter);

            foreach (var status in ProductionStatuses)
            {
                // Only InProduction and Completed get counts here. Any other status value keeps
                // the counter it already had.
                switch (status.Value)
                {
                    case NewProductionStatus.InProduction:
                        status.Counter = counters.InProductionCount;
                        break;
                    case NewProductionStatus.Completed:
                        status.Counter = counters.CompletedCount;
                        break;
                }
            }

            // Work Order Stations Counters
            var stationsCounters = await _workOrderStationService.SearchProductionCounters(Filter);

            // Stations missing from the response get 0. For example, if the service returns counts
            // only for station ids 3 and 7, every other station shows 0.
            foreach (var station in WorkOrderStations)
            {
                station.Count = stationsCounters.FirstOrDefault(x=>x.Id == station.Id)?.Count ?? 0;
            }
        }

        /// <summary>
        /// Lets the base fill its own filter fields first, then overwrites this screen's fields
        /// from the bound inputs. Inputs that are null pass through as null, so an empty date range
        /// sends no start or end date.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.StartDate = DateRange?.StartDate;
            Filter.EndDate = DateRange?.EndDate;
            Filter.OrderNumber = OrderNumber;
            Filter.BatchNumber = BatchNumber;
            Filter.CustomerId = Customer?.Id;
            Filter.CustomerPO = CustomerPO;
            Filter.ItemId = SelectedSearchItem?.Id;
            // Because CheckSelection turns "all selected" into "none selected", both cases reach
            // the filter as an empty status array.
            Filter.ProductionStatuses = ProductionStatuses.Where(x => x.Selected).Select(x => x.Value).ToArray();
            // Stations whose Id is null are skipped even when ticked.
            Filter.WorkOrderStationIds = WorkOrderStations?.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id!.Value).ToArray();
            Filter.ItemSetId = SelectedItemSet?.Id;
            Filter.MarkerId = SelectedMarker?.Id;
        }

        /// <summary>
        /// Resets every filter input without going through the setters, deselects all status and
        /// station options, and then refreshes once. This order lets the single RefreshData call
        /// see the fully cleared state.
        /// </summary>
        protected override async Task ClearFilter()
        {
            _dateRange = null;
            RaisePropertyChanged(nameof(DateRange));

            _orderNumber = null;
            RaisePropertyChanged(nameof(OrderNumber));

            _batchNumber = null;
            RaisePropertyChanged(nameof(BatchNumber));

            _customer = null;
            RaisePropertyChanged(nameof(Customer));

            _customerPo = null;
            RaisePropertyChanged(nameof(CustomerPO));

            _selectedSearchItem = null;
            RaisePropertyChanged(nameof(SelectedSearchItem));

            _selectedItemSet = null;
            RaisePropertyChanged(nameof(SelectedItemSet));

            _selectedMarker = null;
            RaisePropertyChanged(nameof(SelectedMarker));

            foreach (var status in ProductionStatuses)
            {
                status.SetSelection(false);
            }

            foreach (var station in WorkOrderStations)
            {
                station.SetSelection(false);
            }

            // Recomputes the status flags after the mass deselection, so
            // AllProductionStatusesSelected is reported as true again.
            CheckSelection();

            await RefreshData();
        }

        /// <summary>
        /// Pages customer matches into Customers. The first page (Skip 0) replaces the collection,
        /// and later pages append to it. For example, Skip 0/Take 20 builds a new list and Skip
        /// 20/Take 20 adds the next 20. Appending relies on an earlier Skip 0 call having created
        /// the collection.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            return customers.Any();
        }

        /// <summary>
        /// Pages item matches into SearchItems using the same replace-or-append rule as the
        /// customer search. IncludeAssemblyItems is set on the filter it builds.
        /// </summary>
        private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
        {
            var itemFilter = new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                IncludeAssemblyItems = true
            };
            var items = await _itemService.Search(itemFilter);

            if (filter.Skip == 0)
            {
                SearchItems = new ObservableRangeCollection<SellingItemModel>(items);
            }
            else
            {
                SearchItems.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// True when at least one selected row has a production status other than Completed. The
        /// check uses the same condition AutoReceive uses to pick rows.
        /// </summary>
        private bool CanAutoReceive()
        {
            return Items.Count(x =>
            {
                if (x.Selected && (x.Model.ProductionStatus != NewProductionStatus.Completed))
                {
                    return true;
                }

                return false;
            }) > 0;
        }

        /// <summary>
        /// Sends the production plans of the selected rows that are not completed to auto-receive,
        /// then reloads the list.
        /// </summary>
        private async Task AutoReceive()
        {
            // Plan ids are flattened across rows and de-duplicated. For example, selected rows
            // with plans [1, 2] and [2, 3] send [1, 2, 3]. A row whose ProductionPlanIds is null
            // contributes nothing.
            var planIds = Items
                .Where(x => x.Selected && x.Model.ProductionStatus != NewProductionStatus.Completed)
                .SelectMany(x => x.Model.ProductionPlanIds ?? new List<long>())
                .Distinct()
                .ToList();

            // The finally block clears the busy state even when the service call throws. In that
            // case the exception propagates and the list is not refreshed.
            try
            {
                Wait(true);
                await _service.AutoReceiveByProductionScheduling(planIds);
            }
            finally
            {
                Wait(false);
            }

            await RefreshData();
        }

        /// <summary>
        /// Saves the barcodes of the selected rows' production requests to an Excel file chosen by
        /// the user.
        /// </summary>
        private async Task ExportItemBarcodes()
        {
            // Request ids from all selected rows, de-duplicated. Rows with null
            // ProductionRequestIds add nothing.
            var requestIds = Items
                .Where(x => x.Selected)
                .SelectMany(x => x.Model.ProductionRequestIds ?? new List<long>())
                .Distinct()
                .ToList();

            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                Filter = "Excel files (*.xlsx)|*.xlsx",
                DefaultExt = ".xlsx",
                FileName = "Production barcodes.xlsx",
                RestoreDirectory = true
            };

            // ShowDialog returns a nullable bool. Both cancel (false) and null end the export
            // before the report service is called.
            if ((dialog.ShowDialog() ?? false) == false)
            {
                return;
            }

            // The report stream is disposed when the block ends, and the file stream is disposed
            // first because of its own using declaration. FileMode.Create overwrites a file that
            // already exists at the chosen path.
            using (var resultStream = await _reportService.BuildProductionRequestBarcodesExcelReport(requestIds))
            {
                await using var fs = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                await resultStream.CopyToAsync(fs);
            }
        }

        /// <summary>
        /// Passes the DTO's business object type and id to the navigation helper, which opens that
        /// record.
        /// </summary>
        private void OpenTransaction(NameDto dto)
        {
            _transactionNavigationHelper.OpenTransaction(
                      dto.BusinessObjectType,
                      dto.Id
                  );
        }

        /// <summary>
        /// Recomputes the "all statuses" state. All selected and none selected both count as "all",
        /// and in that state every option is deselected. For example, with two statuses both
        /// ticked, the result is true and both are unticked; with one ticked, the result is false
        /// and nothing changes.
        /// </summary>
        public void CheckSelection()
        {
            _allProductionStatusesSelected = ProductionStatuses.All(x => x.Selected) || ProductionStatuses.Count(x=>x.Selected) == 0;

            RaisePropertyChanged(() => AllProductionStatusesSelected);
            RaisePropertyChanged(() => CanUnselectAllProductionStatuses);

            if (_allProductionStatusesSelected)
            {
                foreach (var status in ProductionStatuses)
                {
                    status.SetSelection(false);
                }
            }
        }

        /// <summary>
        /// Pages assembly item sets into ItemSets using the replace-on-Skip-0, append-otherwise
        /// rule. The name filter comes from the SearchFilterModel.
        /// </summary>
        private async Task<bool> SearchItemSets(SearchFilterModel filter)
        {
            var itemSets = await _itemService.SearchAssemblyItemSets(filter.GetNameFilter());
            if (filter.Skip == 0)
            {
                ItemSets = new ObservableRangeCollection<NameDescriptionDto>(itemSets);
            }
            else
            {
                ItemSets.AddRange(itemSets);
            }

            return itemSets.Any();
        }

        /// <summary>
        /// Pages markers into Markers by copying Search, Skip and Take into a MarkerFilter, with
        /// the same replace-or-append rule.
        /// </summary>
        private async Task<bool> SearchMarkers(SearchFilterModel filter)
        {
            var markers = await _markerService.SearchShortMarkers(new MarkerFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });
            if (filter.Skip == 0)
            {
                Markers = new ObservableRangeCollection<MarkerShortDto>(markers);
            }
            else
            {
                Markers.AddRange(markers);
            }

            return markers.Any();
        }

        private void SaveSizeReport(BaseChildControl window)
        {
            // Like the label context, this skips null ProductionRequestIds, but unlike it, it does
            // not remove duplicate ids.
            var recordIds = Items.Where(x => x.Selected && x.Model.ProductionRequestIds != null).SelectMany(x => x.Model.ProductionRequestIds).ToList();
            // Wraps the report call in the busy indicator, and the finally block clears it even if
            // report creation throws.
            try
            {
                Wait(true);
                _createProductionMarkeredRequestReportHelper.CreateSizeReport(recordIds);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Enabled when any row is selected, even if none of the selected rows has production
        /// request ids.
        /// </summary>
        private bool CanSaveSizeReport(BaseChildControl window)
        {
            return Items.Count(x => x.Selected) > 0;
        }

        private bool CanPrintLabel()
        {
            return Items.Count(x => x.Selected) > 0;
        }

        private async Task PrintLabelWithPrice()
        {
            // Only selected rows that have at least one item are used, both for the printed lines
            // and for the label context ids.
            var selectedRows = Items.Where(x => x.Selected && x.Model.Items?.Count > 0).ToList();

            // Each usable line becomes a pair of line id and quantity. Lines with a null Id or Qty
            // are dropped, and repeated ids are not merged. For example, items (5, qty 2) and (6,
            // qty null) give only [5 → 2].
            var orderLinesInfo = selectedRows
                .SelectMany(x => x.Model.Items!)
                .Where(x => x.Id != null && x.Qty != null)
                .Select(x => new KeyValuePair<long, decimal>(x.Id!.Value, x.Qty!.Value))
                .ToList();

            // With no usable lines the method returns without calling the label service.
            if (orderLinesInfo.Count == 0)
            {
                return;
            }

            await _productionDoorStickerLabelService.PrintLabelWithPrice(orderLinesInfo, GetMarkerLabelAprContext(selectedRows));
        }

        /// <summary>
        /// Gathers rows and lines exactly as PrintLabelWithPrice does and differs only in the label
        /// service method it calls.
        /// </summary>
        private async Task PrintLabelWithoutPrice()
        {
            var selectedRows = Items.Where(x => x.Selected && x.Model.Items?.Count > 0).ToList();

            var orderLinesInfo = selectedRows
                .SelectMany(x => x.Model.Items!)
                .Where(x => x.Id != null && x.Qty != null)
                .Select(x => new KeyValuePair<long, decimal>(x.Id!.Value, x.Qty!.Value))
                .ToList();

            if (orderLinesInfo.Count == 0)
            {
                return;
            }

            await _productionDoorStickerLabelService.PrintLabelWithoutPrice(orderLinesInfo, GetMarkerLabelAprContext(selectedRows));
        }

        /// <summary>
        /// Builds the label context from the given rows' production request ids, de-duplicated,
        /// with rows having null ids skipped. DocumentType is always ProductionOrder. For example,
        /// rows with request ids [10, 11] and [11] give Ids [10, 11].
        /// </summary>
        private ProductionMarkerLabelAprContext GetMarkerLabelAprContext(IList<NewProductionListItemViewModel> selectedRows)
        {
            return new ProductionMarkerLabelAprContext
            {
                DocumentType = BusinessObjectType.ProductionOrder,
                Ids = selectedRows
                    .Where(x => x.Model.ProductionRequestIds != null)
                    .SelectMany(x => x.Model.ProductionRequestIds)
                    .Distinct()
                    .ToList()
            };
        }
    }
}
