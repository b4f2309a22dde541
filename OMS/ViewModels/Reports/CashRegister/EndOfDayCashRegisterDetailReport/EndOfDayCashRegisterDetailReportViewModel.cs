/*
 * Drives the end-of-day cash register detail report screen, a list of sales transactions filtered
 * by customer, user, cash register, warehouse, batch number and order number. When the screen is
 * opened with a filter, InitViewParamsInternal keeps it and takes the date range from it.
 * InitializeInternal then loads company settings and customer types, turns that filter's ids into
 * selected lookup entries, and only afterwards calls the base initialization. ApplySearchParams
 * writes the current selections into the inherited Filter. The same Filter is used by
 * RefreshCounters for the totals and by ExportExcel for the spreadsheet. The lookup search
 * commands page their results: a request with Skip 0 replaces the list and any later page is
 * appended to it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.CashRegister.Services;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.QuickView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.CashRegister.EndOfDayCashRegisterDetailReport
{
    public partial class EndOfDayCashRegisterDetailReportViewModel : BaseSalesRepReportViewModel<SalesTransactionListItemDto, SalesTransactionsFilter, EndOfDayCashRegisterDetailReportItemViewModel>
    {
        private readonly CustomerService _customerService;
        private readonly UserService _userService;
        private readonly CashRegisterService _cashRegisterService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Backing fields for the filter inputs and lookup lists bound by the view;
        /// ApplySearchParams reads the selections and ClearFilter resets them.
        /// </summary>
        private string _orderNumber;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

        private ObservableRangeCollection<UserDto> _users;
        private UserDto _selectedUser;

        private SalesReportPaymentType? _selectedPaymentType;

        private ObservableRangeCollection<CashRegisterDto> _cashRegisters;
        private CashRegisterDto _selectedCashRegister;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;

        /// <summary>
        /// Report totals, written only by RefreshCounters; when the server returns no totals they
        /// keep their previous values.
        /// </summary>
        private decimal _totalSales;
        private decimal _totalReturn;
        private decimal _totalDiscount;
        private decimal _totalTax;
        private decimal _totalAmount;
        private decimal _totalPayments;

        /// <summary>
        /// True only when every row is selected; it is recalculated by SelectionChanged and reset
        /// to false by ClearFilter, and there is no setter.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Filter passed in under "InputFilterParams"; it stays null when none was given, and
        /// InitializeInternal then skips preselection.
        /// </summary>
        private SalesTransactionsFilter _initFilter;
        private string _batchNumber;
        /// <summary>
        /// Copied from the company settings during InitializeInternal.
        /// </summary>
        private bool _supportTax;

        /// <summary>
        /// Two ReportDataSourceService arguments arrive: service goes to the base class, while
        /// reportDataSourceService is stored as _reportService and used for the totals and the
        /// Excel export.
        /// </summary>
        public EndOfDayCashRegisterDetailReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, SalesRepresentativeService salesRepService,
            SecurityManager securityManager, CustomerService customerService, WarehouseService warehouseService,
            ReportDataSourceService reportDataSourceService, DialogHelper dialogHelper,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel, SearchItemViewModel searchItemViewModel,
            ColumnSelectorViewModel columnSelector, ITransactionNavigationHelper transactionNavigationHelper,
            UserService userService, CashRegisterService cashRegisterService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            CustomerTypeService customerTypeService, ECommerceChannelService eCommerceChannelService,
            CompanySettingsProvider companySettingsProvider, DynamicDictionaryService dynamicDictionaryService,
            NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager,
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
            _warehouseService = warehouseService;
            _reportService = reportDataSourceService;
            _userService = userService;
            _cashRegisterService = cashRegisterService;
            _customerTypeService = customerTypeService;
            _companySettingsProvider = companySettingsProvider;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;

            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;

            // The item search gets a back reference to this view model, and DestroyInternal sets
            // it to null again.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;

            ColumnSelector = columnSelector;
        }

        /// <summary>
        /// Each command comes from the base GetCommand or GetAsyncCommand helper, keyed by its own
        /// property expression and bound to the handler method named here.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchCashRegistersCommand => GetAsyncCommand(() => SearchCashRegistersCommand, SearchCashRegisters);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        public SearchItemViewModel SearchItemViewModel { get; }

        public string OrderNumber
        {
            get => _orderNumber;
            set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); }
        }

        public ObservableRangeCollection<UserDto> Users
        {
            get => _users;
            set { _users = value; RaisePropertyChanged(() => Users); }
        }

        public UserDto SelectedUser
        {
            get => _selectedUser;
            set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); }
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
        }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
        {
            get => _selectedCustomerTypes;
            set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
        }

        public SalesReportPaymentType? SelectedPaymentType
        {
            get => _selectedPaymentType;
            set { _selectedPaymentType = value; RaisePropertyChanged(() => SelectedPaymentType); }
        }

        public ObservableRangeCollection<CashRegisterDto> CashRegisters
        {
            get => _cashRegisters;
            set { _cashRegisters = value; RaisePropertyChanged(() => CashRegisters); }
        }

        public CashRegisterDto SelectedCashRegister
        {
            get => _selectedCashRegister;
            set { _selectedCashRegister = value; RaisePropertyChanged(() => SelectedCashRegister); }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set { _selectedWarehouse = value; RaisePropertyChanged(() => SelectedWarehouse); }
        }

        public string BatchNumber
        {
            get => _batchNumber;
            set { _batchNumber = value; RaisePropertyChanged(() => BatchNumber); }
        }

        public decimal TotalSales
        {
            get => _totalSales;
            set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
        }

        public decimal TotalReturn
        {
            get => _totalReturn;
            set { _totalReturn = value; RaisePropertyChanged(() => TotalReturn); }
        }

        public decimal TotalDiscount
        {
            get => _totalDiscount;
            set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
        }

        public decimal TotalTax
        {
            get => _totalTax;
            set { _totalTax = value; RaisePropertyChanged(() => TotalTax); }
        }

        public decimal TotalAmount
        {
            get => _totalAmount;
            set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); }
        }

        public decimal TotalPayments
        {
            get => _totalPayments;
            set { _totalPayments = value; RaisePropertyChanged(() => TotalPayments); }
        }

        /// <summary>
        /// Read-only for the view; SelectionChanged and ClearFilter change it through the backing
        /// field and raise the notification themselves.
        /// </summary>
        public bool SelectAll => _selectAll;

        public bool SupportTax
        {
            get => _supportTax;
            set { _supportTax = value; RaisePropertyChanged(() => SupportTax); }
        }

        /// <summary>
        /// Called when a row's selection changes: SelectAll becomes true only if all rows are
        /// selected. With no rows, All returns true. Commands are then asked to re-evaluate whether
        /// they can execute.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x=> x.Selected);
            RaisePropertyChanged(() => SelectAll, false);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a new Guid on every call, so two calls never give equal ids, even with identical
        /// ViewParams.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // When a filter comes in, its DateFrom and DateTo become the initial date range, so
            // the report opens on the caller's period.
            if (ViewParams.HasValue<SalesTransactionsFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<SalesTransactionsFilter>("InputFilterParams");
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await SaleOrderQuickViewDetailedPanel.Initialize();
            var companySettings = await _companySettingsProvider.Get();
            SupportTax = companySettings.SupportTax;
            await InitializeSalesRepsInternal();
            // A synthetic entry with Id -1 is added after the server's types; for example, three
            // types from the server give a list of four, with the -1 entry last.
            var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
            customerTypes.Add(new CustomerTypeDto
            {
                Id = -1,
                Name = "NO Customer Type"
            });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
            if (_initFilter != null)
            {
                // Only the first warehouse id is used: WarehouseIds of [5, 9] preselects warehouse
                // 5, and ApplySearchParams later sends back just that one id through SetWarehouse.
                if (_initFilter.WarehouseIds?.Count > 0)
                {
                    SelectedWarehouse = await _warehouseService.Get(_initFilter.WarehouseIds[0]);
                }
                if (_initFilter.UserId.HasValue)
                {
                    var user = await _userService.GetDto(_initFilter.UserId.Value);
                    SelectedUser = user;
                }
                if (_initFilter.CashRegisterId.HasValue)
                {
                    var cashRegister = await _cashRegisterService.Get(_initFilter.CashRegisterId.Value);
                    SelectedCashRegister = cashRegister;
                }
                // Copied even when null, so an incoming filter without a batch number leaves the
                // batch field empty.
                BatchNumber = _initFilter.CashRegisterBatchNumber;
            }

            // The base initialization runs only after the preselected warehouse, user, cash
            // register and batch number have been set.
            return await base.InitializeInternal();
        }

        protected override IEnumerable<EndOfDayCashRegisterDetailReportItemViewModel> MapSearchResultToItems(
            IEnumerable<SalesTransactionListItemDto> items)
        {
            // Select is deferred, so every enumeration of the result resolves new row view models
            // from the container. Each row gets this view model as its parent and the transaction
            // DTO as its model.
            return items.Select(x =>
            {
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<EndOfDayCashRegisterDetailReportItemViewModel>();
                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = x;
                return itemViewModel;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Empty selections give null ids, so a cleared field removes that criterion from
            // Filter and does not keep an older value.
            Filter.OrderNumber = OrderNumber;
            Filter.CashRegisterBatchNumber = BatchNumber;
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.CashRegisterId = SelectedCashRegister?.Id;
            Filter.SetWarehouse(SelectedWarehouse?.Id);
            Filter.UserId = SelectedUser?.Id;
        }

        protected override async Task ClearFilter()
        {
            // The base filter is cleared first, then the local fields are reset, and RefreshData
            // runs last so the reload sees the cleared values.
            await base.ClearFilter();
            OrderNumber = null;
            SelectedCustomer = null;
            SelectedWarehouse = null;
            SelectedPaymentType = null;
            SelectedCashRegister = null;
            SelectedUser = null;
            BatchNumber = null;
            // Reset to a new empty collection rather than null, so bindings to
            // SelectedCustomerTypes always have a collection.
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            SearchItemViewModel?.Clear();
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll, false);
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Totals come from a separate call with the same Filter as the list, so they cover the
            // whole filtered result and not only the rows loaded so far. A null result returns
            // early and leaves the totals unchanged.
            var reportTotals = await _reportService.LoadSalesTransactionsReportTotals(Filter);
            if (reportTotals == null)
            {
                return;
            }
            TotalSales = reportTotals.TotalSales;
            TotalReturn = reportTotals.TotalReturn;
            TotalDiscount = reportTotals.TotalDiscount;
            TotalTax = reportTotals.TotalTax;
            TotalAmount = reportTotals.TotalAmount;
            TotalPayments = reportTotals.TotalPayments;
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Skip 0 marks a new search and replaces Customers, while any other Skip appends the
            // next page. The return value tells the caller whether this page held any customers.
            var customers = await _customerService.SearchCustomersByName(filter, true, null, null, false, false, false, true);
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

        protected override async Task<bool> InitColumnPicker()
        {
            // Nineteen columns, each mapped with true, and then handed to ColumnSelector under the
            // key "EndOfDayCashRegisterDetailReportColumns".
            var columnNames = new[]
            {
                "Customer",
                "Batch Date & Time",
                "Batch #",
                "Status",
                "Order Date",
                "Order #",
                "Total Sales",
                "Total Return",
                "Discount",
                "Total Tax",
                "Amount",
                "Payments",
                "Open Balance",
                "Used from Account",
                "Applied on Account",
                "Payment Type",
                "Register",
                "User",
                "Store",
            };

            var columns = new List<ColumnSelectorItemViewModel>();
            foreach (var columnName in columnNames)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(columnName, true);
                columns.Add(column);
            }

            return await ColumnSelector.Init(columns, "EndOfDayCashRegisterDetailReportColumns", true);
        }

        /// <summary>
        /// Clears the back reference set in the constructor and destroys the column selector if
        /// there is one.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            SearchItemViewModel.ParentViewModel = null;
            ColumnSelector?.Destroy();
        }

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            // The result is made into an array once, so AddRange and Any both work on the same
            // fetched items.
            var warehouses = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            }
            else
            {
                Warehouses.AddRange(warehouses);
            }

            return warehouses.Any();
        }
        /// <summary>
        /// Same paging rule as the other lookups, but the SearchFilterModel is passed to the
        /// service unchanged.
        /// </summary>
        private async Task<bool> SearchCashRegisters(SearchFilterModel filter)
        {
            var cashRegisters = await _cashRegisterService.Search(filter);

            if (filter.Skip == 0)
            {
                CashRegisters = new ObservableRangeCollection<CashRegisterDto>(cashRegisters);
            }
            else
            {
                CashRegisters.AddRange(cashRegisters);
            }

            return cashRegisters.Any();
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            // The search text, Skip and Take are copied into a UserFilter, so paging works the
            // same way as in the other lookups.
            var users = await _userService.SearchDto(new UserFilter
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            });
            // Reuses the result if it is already an array; otherwise it is materialized once, so
            // it is not enumerated again for AddRange and Any.
            var usersArray = users as UserDto[] ?? users.ToArray();

            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserDto>(usersArray);
            }
            else
            {
                Users.AddRange(usersArray);
            }

            return usersArray.Any();
        }

        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            // The suggested file name joins the view title with the current short date and short
            // time, and the dialog offers only .xlsx files.
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog()
            {
                FileName = $"{ViewParams.Title}_{DateTime.Now.ToShortDateString()}_{DateTime.Now.ToShortTimeString()}",
                Filter = "Excel file (*.xlsx)|*.xlsx",
                DefaultExt = ".xlsx"

            };
            // ShowDialog returns a nullable bool, and only an explicit true goes on; a cancelled
            // dialog does nothing.
            if (dialog.ShowDialog() == true)
            {
                await OpenLoadProgress();
                // The workbook is built on the server from the current Filter. Its stream is
                // disposed when the method ends, and FileMode.Create overwrites a file that
                // already has the chosen name.
                using var stream = await _reportService.BuildEndOfDayCashRegisterDetailExcelReport(Filter);
                var fileName = dialog.FileName;
                using (FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    stream.CopyTo(fileStream);
                    await fileStream.FlushAsync();
                }
                // The written file is opened for viewing before the busy indicator is hidden.
                _dialogHelper.OpenReportView(fileName);
                await CloseLoadProgress();
            }
        }
        /// <summary>
        /// Opens the quick view of the selected row; only rows that have one (HasQuickView) open it.
        /// </summary>
        private void ShowQuickView()
        {
            // A null selection also returns here, because null is not equal to true.
            if (SelectedModel?.HasQuickView != true)
            {
                return;
            }

            SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
        }

        /// <summary>
        /// Shows the busy indicator while the Excel file is downloaded and written.
        /// </summary>
        private Task OpenLoadProgress()
        {
            Wait();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Counterpart of OpenLoadProgress; it hides the busy indicator.
        /// </summary>
        private Task CloseLoadProgress()
        {
            Wait(false);
            return Task.CompletedTask;
        }

        #region Open File

        /// <summary>
        /// Does nothing without a selection. Otherwise it passes the row's transaction type, id and
        /// the customer id from its model to the navigation helper.
        /// </summary>
        protected void OpenSelectedItem()
        {
            if (SelectedModel == null) return;
            _transactionNavigationHelper.OpenTransaction(SelectedModel.Type, SelectedModel.Id,
                SelectedModel.Model.CustomerId);
        }

        #endregion
    }
}
