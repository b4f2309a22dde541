/*
 * Drives a report screen that lists logged order deletions and lets the user filter them by
 * deletion date, order date, order number, warehouses, deleting user, customer, vendor and sales
 * reps. ApplySearchParams copies those selections into Filter, and MapSearchResultToItems wraps
 * each returned row in an item view model. InitViewParamsInternal captures an optional incoming
 * filter, and InitializeInternal later initializes the child view models, loads warehouses and
 * applies that filter. Lookup lists are filled page by page by the search commands.
 * ShowQuickViewCommand opens one of ten preview panels according to the selected row's document
 * type and hides the others.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.TransferOrder.DetailedPanels;
using OMS.ViewModels.VendorCredit.QuickView;
using OMS.ViewModels.ContainerLoadTracking.QuickView;
using OMS.ViewModels.Invoice.QuickView;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.ViewModels.Deposit.QuickView;
using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.Reports.ShowOrderDeleteLogsReport
{
    /// <summary>
    /// Three filter types parameterize the base report: the row DTO returned by the report service,
    /// the filter sent with each search, and the item view model built per row.
    /// </summary>
    public class ShowOrderDeleteLogsReportViewModel : BaseSalesRepReportViewModel<OrderDeleteLogsReportListItemDto, OrderDeleteLogsReportFilter, ShowOrderDeleteLogsReportItemViewModel>
    {
        /// <summary>
        /// The services kept here feed the lookup searches and the start-up filter; the sales rep
        /// service and security manager are also passed to the base class.
        /// </summary>
        private readonly CustomerService _customerService;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly SecurityManager _securityManager;
        private readonly UserService _userService;

        /// <summary>
        /// Users holds the paged results of SearchUsersByName, and SelectedUser becomes
        /// Filter.DeletedByUserId.
        /// </summary>
        private ObservableRangeCollection<UserModel> _users;
        private UserModel _selectedUser;

        /// <summary>
        /// Plain text copied unchanged into Filter.Number on each search, and cleared to null by
        /// ClearFilter.
        /// </summary>
        private string _orderNumber;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Starts null, is filled from the incoming filter in InitializeInternal, and is replaced
        /// by an empty collection in ClearFilter.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;

        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;

        /// <summary>
        /// Backing value for the read-only SelectAll. Only SelectionChanged and ClearFilter change
        /// it, and each raises the property change itself.
        /// </summary>
        private bool _selectAll;

        /// <summary>
        /// Stays null unless the view was opened with an "InputFilterParams" value.
        /// InitializeInternal checks it to decide whether to preset dates, warehouses and customer.
        /// </summary>
        private OrderDeleteLogsReportFilter _initFilter;

        public ShowOrderDeleteLogsReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            CustomerService customerService,
            VendorService vendorService,
            WarehouseService warehouseService,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listDeletedFilterDateRangeRequiredViewModel,
            ListFilterDateRangeRequiredViewModel listOrderFilterDateRangeRequiredViewModel,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
            PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel,
            TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel,
            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
            VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            ItemReceiptQuickViewDetailedPanelViewModel itemReceiptQuickViewPanel,
            ContainerLoadTrackingQuickViewPanelViewModel containerLoadTrackingQuickViewPanel,
            ECommerceChannelService eCommerceChannelService,
            UserService userService,
            DepositEditViewPanelViewModel depositEditViewPanelViewModel,
            DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            NavigationExplorer navigationExplorer
            )
            : base(viewParams,
                   service,
                   navigationManager,
                   messenger,
                   salesRepService,
                   securityManager,
                   eCommerceChannelService,
                   dynamicDictionaryService,
                   listFilterDateRangeRequiredViewModel,
                   userService,
                   navigationExplorer)
        {
            _customerService = customerService;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _salesRepService = salesRepService;
            _securityManager = securityManager;
            _userService = userService;

            ColumnSelector = columnSelector;

            // The deleted-date and order-date range pickers are extra children of this view. Each
            // gets this view as parent and has validation turned off, so either range may be left
            // open.
            ListFilterDeletedDateRange = listDeletedFilterDateRangeRequiredViewModel;
            ListFilterDeletedDateRange.ParentViewModel = this;
            ListFilterDeletedDateRange.DisabledValidation = true;

            ListFilterOrderDateRange = listOrderFilterDateRangeRequiredViewModel;
            ListFilterOrderDateRange.ParentViewModel = this;
            ListFilterOrderDateRange.DisabledValidation = true;

            // The ten preview panels are only stored here. InitializeInternal initializes them,
            // ShowQuickView shows one of them, and DestroyInternal tears them down.
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            PurchaseOrderQuickViewDetailedPanel = purchaseOrderQuickViewPanelViewModel;
            TransferOrderQuickViewDetailedPanel = transferOrderQuickViewPanelViewModel;
            BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
            VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            ItemReceiptQuickViewPanel = itemReceiptQuickViewPanel;
            ContainerLoadTrackingQuickViewPanel = containerLoadTrackingQuickViewPanel;
            DepositEditViewPanel = depositEditViewPanelViewModel;
        }

        /// <summary>
        /// Each command runs a paged lookup search through GetAsyncCommand. The bound view supplies
        /// the SearchFilterModel, whose Skip selects between replacing and appending results.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        /// <summary>
        /// Despite its name, this command runs SearchSalesRepByName, so it fills SalesReps rather
        /// than Users.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchDeletedByNameCommand => GetAsyncCommand(() => SearchDeletedByNameCommand, SearchSalesRepByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewDetailedPanel { get; set; }

        public TransferOrderQuickViewPanelViewModel TransferOrderQuickViewDetailedPanel { get; set; }

        public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }

        public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

        public ItemReceiptQuickViewDetailedPanelViewModel ItemReceiptQuickViewPanel { get; set; }

        public ContainerLoadTrackingQuickViewPanelViewModel ContainerLoadTrackingQuickViewPanel { get; set; }

        public DepositEditViewPanelViewModel DepositEditViewPanel { get; set; }

        private ListFilterDateRangeRequiredViewModel _listFilterDeletedDateRange;
        /// <summary>
        /// Both range properties raise change notifications so a replaced picker rebinds in the
        /// view. ApplySearchParams reads their DateRange with null-conditional access, so a null
        /// picker or range sends null bounds.
        /// </summary>
        public ListFilterDateRangeRequiredViewModel ListFilterDeletedDateRange { get => _listFilterDeletedDateRange; set { _listFilterDeletedDateRange = value; RaisePropertyChanged(() => ListFilterDeletedDateRange); } }
        private ListFilterDateRangeRequiredViewModel _listFilterOrderDateRange;
        public ListFilterDateRangeRequiredViewModel ListFilterOrderDateRange { get => _listFilterOrderDateRange; set { _listFilterOrderDateRange = value; RaisePropertyChanged(() => ListFilterOrderDateRange); } }

        public ObservableRangeCollection<UserModel> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }

        public UserModel SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }

        public string OrderNumber { get => _orderNumber; set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); } }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }

        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }

        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }

        public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); } }

        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            // Recomputed from every item on each call. With no items, All returns true, so
            // SelectAll becomes true for an empty list.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Refreshes the can-execute state of this view's commands, because the selection
            // affects them.
            this.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new Guid is returned on every call, so no two calls give the same id, even for
        /// identical ViewParams.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

        protected override void InitViewParamsInternal()
        {
            // The base view params are processed first, then the optional incoming filter is read
            // on top of them.
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<OrderDeleteLogsReportFilter>("InputFilterParams"))
            {
                // The filter is only stored here and applied in InitializeInternal, after the
                // warehouse list needed to match its ids has been loaded.
                _initFilter = ViewParams.Get<OrderDeleteLogsReportFilter>("InputFilterParams");

                // When a filter is passed in, the "InputModel" value is read as a sales rep and
                // becomes the only preselected rep.
                var defaultSalesRep = ViewParams.Get<SalesRepresentativeDto>("InputModel");
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto> { defaultSalesRep };
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Each child view model is initialized in sequence before any data is loaded or any
            // preset is applied to it.
            await ListFilterDeletedDateRange.Initialize();
            await ListFilterOrderDateRange.Initialize();

            await SaleOrderQuickViewDetailedPanel.Initialize();
            await PurchaseOrderQuickViewDetailedPanel.Initialize();
            await TransferOrderQuickViewDetailedPanel.Initialize();
            await BillQuickViewDetailedPanel.Initialize();
            await VendorCreditQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await InvoiceQuickViewDetailedPanel.Initialize();
            await ItemReceiptQuickViewPanel.Initialize();
            await ContainerLoadTrackingQuickViewPanel.Initialize();
            await DepositEditViewPanel.Initialize();

            // Warehouses are loaded before the init filter is applied, because WarehouseIds are
            // matched against this list.
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            if (_initFilter is not null)
            {
                // Tomorrow at midnight minus one second is 23:59:59 today. Both ranges therefore
                // get an open start and end at the last second of the current day, so they cover
                // every earlier record.
                var today = DateTime.Today.AddDays(1);
                ListFilterDeletedDateRange.DateRange = new OMS.Shared.Common.DateRange.DateRange
                { StartDate = null, EndDate = today.AddSeconds(-1) };
                ListFilterOrderDateRange.DateRange = new OMS.Shared.Common.DateRange.DateRange
                { StartDate = null, EndDate = today.AddSeconds(-1) };

                // The null-conditional Count is null when WarehouseIds is null, and null > 0 is
                // false, so both null and empty lists skip this block. Ids with no loaded
                // warehouse simply produce no selection.
                if (_initFilter.WarehouseIds?.Count > 0)
                {
                    var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();

                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
                }

                // The customer is fetched by id so that SelectedCustomer holds a full object, even
                // though the customer list has not been searched yet.
                if (_initFilter.CustomerId.HasValue)
                {
                    var initCustomer = await _customerService.LoadById(_initFilter.CustomerId.Value);

                    SelectedCustomer = initCustomer;
                }
            }

            // Sales reps are set up after the presets and before the base initialization, whose
            // result is returned as this method's result.
            await InitializeSalesRepsInternal();

            return await base.InitializeInternal();
        }

        protected override IEnumerable<ShowOrderDeleteLogsReportItemViewModel> MapSearchResultToItems(IEnumerable<OrderDeleteLogsReportListItemDto> items)
            => items.Select(x =>
            {
                var model = DependencyLocatorBase.DependencyContainer.Resolve<ShowOrderDeleteLogsReportItemViewModel>();
                model.ParentViewModel = this;
                model.Model = x;

                return model;
            });

        protected override void ApplySearchParams()
        {
            // The base fills its own part of Filter first. The lines below then overwrite only the
            // fields this report owns.
            base.ApplySearchParams();

            // Picker bounds go through unchanged. An open start, as set by the init filter, leaves
            // DeletedDateFrom null.
            Filter.DeletedDateFrom = ListFilterDeletedDateRange?.DateRange?.StartDate;
            Filter.DeletedDateTo = ListFilterDeletedDateRange?.DateRange?.EndDate;

            Filter.OrderDateFrom = ListFilterOrderDateRange?.DateRange?.StartDate;
            Filter.OrderDateTo = ListFilterOrderDateRange?.DateRange?.EndDate;

            Filter.Number = OrderNumber;

            // Warehouses with no Id are dropped. For example, selected Ids 3, null and 7 give [3,
            // 7]. A null SelectedWarehouses sends null, while an empty collection sends an empty
            // list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

            // Any unselected lookup sends null for its id.
            Filter.DeletedByUserId = SelectedUser?.Id;
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.VendorId = SelectedVendor?.Id;
        }

        protected override async Task ClearFilter()
        {
            // After the base reset, every filter this report owns is cleared, and the data is
            // reloaded with the emptied criteria at the end.
            await base.ClearFilter();

            SelectedUser = null;
            OrderNumber = null;

            SelectedCustomer = null;
            SelectedVendor = null;

            // An empty collection is used here rather than null, so ApplySearchParams then sends
            // an empty WarehouseIds list.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

            ListFilterDeletedDateRange?.Clear();
            ListFilterOrderDateRange?.Clear();

            // SelectAll has no setter, so the field is reset and the change is raised by hand.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await RefreshData();
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // The ten columns are listed in display order. Each one is a fresh container-resolved
            // item mapped from its caption.
            var items = new List<ColumnSelectorItemViewModel>();

            var deletedTime = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            deletedTime.Map("Deleted Time");
            items.Add(deletedTime);

            var deletedBy = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            deletedBy.Map("Deleted By");
            items.Add(deletedBy);

            var orderDate = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            orderDate.Map("Order Date");
            items.Add(orderDate);

            var orderNumber = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            orderNumber.Map("Order Number");
            items.Add(orderNumber);

            var orderAmount = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            orderAmount.Map("Order Amount");
            items.Add(orderAmount);

            var store = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            store.Map("Store");
            items.Add(store);

            var customerName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            customerName.Map("Customer Name");
            items.Add(customerName);

            var vendorName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vendorName.Map("Vendor Name");
            items.Add(vendorName);

            var reason = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            reason.Map("Reason");
            items.Add(reason);

            var notes = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            notes.Map("Notes");
            items.Add(notes);

            // The column set is registered under the "ShowOrderDeleteLogsReportColumns" key.
            // ColumnSelector.Init's result becomes the return value.
            return await ColumnSelector.Init(items, "ShowOrderDeleteLogsReportColumns", true);
        }

        /// <summary>
        /// Each panel is destroyed once and then set to null, so a repeated DestroyInternal skips
        /// it. ItemReceiptQuickViewPanel is part of this teardown as well.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // The column selector is destroyed after the base teardown. It is not set to null,
            // unlike the panels below.
            ColumnSelector?.Destroy();

            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }

            if (PurchaseOrderQuickViewDetailedPanel != null)
            {
                PurchaseOrderQuickViewDetailedPanel.Destroy();
                PurchaseOrderQuickViewDetailedPanel = null;
            }

            if (TransferOrderQuickViewDetailedPanel != null)
            {
                TransferOrderQuickViewDetailedPanel.Destroy();
                TransferOrderQuickViewDetailedPanel = null;
            }

            if (BillQuickViewDetailedPanel != null)
            {
                BillQuickViewDetailedPanel.Destroy();
                BillQuickViewDetailedPanel = null;
            }

            if (VendorCreditQuickViewDetailedPanel != null)
            {
                VendorCreditQuickViewDetailedPanel.Destroy();
                VendorCreditQuickViewDetailedPanel = null;
            }

            if (CustomerCreditQuickViewDetailedPanel != null)
            {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }

            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }

            if (ItemReceiptQuickViewPanel != null)
            {
                ItemReceiptQuickViewPanel.Destroy();
                ItemReceiptQuickViewPanel = null;
            }

            if (ContainerLoadTrackingQuickViewPanel != null)
            {
                ContainerLoadTrackingQuickViewPanel.Destroy();
                ContainerLoadTrackingQuickViewPanel = null;
            }

            if (DepositEditViewPanel != null)
            {
                DepositEditViewPanel.Destroy();
                DepositEditViewPanel = null;
            }
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            // The name, Skip and Take of the incoming filter are copied into a user filter.
            var nameFilter = filter.GetNameFilter();
            var usersFilter = new UserFilter { Name = nameFilter.Name, Skip = nameFilter.Skip, Take = nameFilter.Take };
            // Users in the warehouse manager role only see users of their own warehouse. If they
            // have no WarehouseId, no warehouse restriction is added.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.WarehouseManager))
            {
                var warehouseId = _securityManager.CurrentUser?.WarehouseId;
                if (warehouseId.HasValue)
                {
                    usersFilter.WarehouseId = warehouseId.Value;
                }
            }

            var users = await _userService.Search(usersFilter);
            // The results are materialized once, so they are enumerated only a single time for
            // both the collection and the Any check.
            var usersArr = users as UserModel[] ?? users.ToArray();
            // The first page (Skip 0) replaces the list, and later pages are appended. For
            // example, Skip 0 with 20 users builds a new list, then Skip 20 adds the next page to
            // it.
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserModel>(usersArr);
            }
            else
            {
                Users.AddRange(usersArr);
            }

            // Returns true only when this page returned at least one user.
            return usersArr.Any();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Uses the same first-page-replaces, later-pages-append scheme as the user search. It
            // returns whether this page had any customers.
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

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Only vendors in the Active state are searched. The name, paging and
            // replace-or-append handling match the other lookups.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        private bool CanSearch() => true;

        private void ShowQuickView()
        {
            // Nothing happens without a selected row that carries an id. This check also protects
            // the .Value used for item receipts below.
            if (SelectedModel == null || SelectedModel.OmsId == null)
            {
                return;
            }

            // The row's OmsType picks the panel. After showing it, every other panel is hidden, so
            // at most one preview is visible. A type with no case here does nothing.
            switch (SelectedModel.OmsType)
            {
                case BusinessObjectType.SaleOrder:
                    SaleOrderQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.PurchaseOrder:
                    PurchaseOrderQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.TransferOrder:
                    TransferOrderQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.Bill:
                    BillQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.VendorCredit:
                    VendorCreditQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.CustomerCredit:
                    CustomerCreditQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.Invoice:
                    InvoiceQuickViewDetailedPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.ItemReceipt:
                    // The item receipt panel takes a non-null id, so the nullable id is unwrapped.
                    // It cannot be null here because of the check above.
                    ItemReceiptQuickViewPanel.Show((SelectedModel?.OmsId).Value);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;

                case BusinessObjectType.ContainerLoadTracking:
                    ContainerLoadTrackingQuickViewPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;
                case BusinessObjectType.ServiceDeposit:
                    DepositEditViewPanel.Show(SelectedModel?.OmsId);
                    UnVisibleOtherPanel(SelectedModel.OmsType);
                    break;
            }
        }

        /// <summary>
        /// Hides every panel whose type differs from the given one. For example, Invoice hides the
        /// other nine panels and leaves the invoice panel's visibility unchanged.
        /// </summary>
        private void UnVisibleOtherPanel(BusinessObjectType type)
        {
            if (type != BusinessObjectType.SaleOrder)
                SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.PurchaseOrder)
                PurchaseOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.TransferOrder)
                TransferOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.Bill)
                BillQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.VendorCredit)
                VendorCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.CustomerCredit)
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.Invoice)
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.ItemReceipt)
                ItemReceiptQuickViewPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.ContainerLoadTracking)
                ContainerLoadTrackingQuickViewPanel.IsVisiblePanel = false;
            if (type != BusinessObjectType.ServiceDeposit)
                DepositEditViewPanel.IsVisiblePanel = false;
        }

        private async Task<bool> SearchSalesRepByName(SearchFilterModel filter)
        {
            // Sales reps are searched by name with false as the second argument. Results fill the
            // SalesReps list from the base class, which is replaced on the first page and appended
            // to later.
            var reps = await _salesRepService.Search(filter.GetNameFilter(), false);

            var repsArr = reps as SalesRepresentativeDto[] ?? reps.ToArray();
            if (filter.Skip == 0)
            {
                SalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(repsArr);
            }
            else
            {
                SalesReps.AddRange(repsArr);
            }

            // Returns true only when this page returned at least one rep.
            return repsArr.Any();
        }
    }
}
