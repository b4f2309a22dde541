/*
 * Runs the average-days-to-pay report screen: it holds the filter inputs (date range, one
 * customer, several warehouses), turns result DTOs into row view models and shows a separately
 * loaded amount total. ApplySearchParams copies the inputs into Filter, which RefreshCounters and
 * ExportExcel then pass to the report service. Customers load page by page through a name search,
 * while warehouses load once during initialization. Commands export the filtered report to an
 * Excel file, open the selected transaction, or show an invoice or customer-credit quick-view
 * panel. The panels and column selector are torn down in DestroyInternal.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports.AvgDaysToPay;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.QuickView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.AvgDaysToPayReport
{
    public partial class AvgDaysToPayReportViewModel : ListViewModel<AvgDaysToPayReportListItemDto, AvgDaysToPayReportFilter, AvgDaysToPayReportItemViewModel>
    {
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Customers feeds the customer lookup list; SelectedCustomer and SelectedWarehouses are
        /// what ApplySearchParams actually puts into the filter.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        /// <summary>
        /// Holds the report-wide amount from the totals call, not a sum over the loaded rows.
        /// </summary>
        private decimal _total;
        private bool _selectAll;
        
        public AvgDaysToPayReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger,
            CustomerService customerService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ITransactionNavigationHelper transactionNavigationHelper,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ColumnSelectorViewModel columnSelector,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager) : 
            base(viewParams, service, navigationManager, messenger)
        {
            _customerService = customerService;
            _warehouseService = warehouseService;
            _reportService = service;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
          
            ColumnSelector = columnSelector;

            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            // The date range filter gets its back-reference to this view model before Initialize
            // runs. InitializeInternal initializes it again later.
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.Initialize();
            
            // Both quick-view panels are initialized once here and only destroyed in
            // DestroyInternal.
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            InvoiceQuickViewDetailedPanel.Initialize();
            
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel.Initialize();
        }
        
        //view collections, methods and commands
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get
            {
                // Bound to the customer lookup; each run passes the lookup's paging filter to
                // SearchCustomersByName.
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand,
                    SearchCustomersByName);
            }
        }
        public DelegateCommand ExportExcelCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ExportExcelCommand, ExportExcel);
            }
        }

        //QuickView
        public DelegateCommand OpenCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => OpenCommand, OpenSelectedItem);
            }
        }
        public DelegateCommand ShowQuickViewCommand
        {
            get
            {
                return GetCommand<DelegateCommand>(() => ShowQuickViewCommand, ShowQuickView);
            }
        }
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
            }
        }
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            // This setter raises no change notification, so InitializeInternal raises it itself
            // after assigning.
            set => _warehouses = value;
        }
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }
        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }
        /// <summary>
        /// Has no setter; it is only recomputed in SelectionChanged and reset to false in
        /// ClearFilter.
        /// </summary>
        public bool SelectAll => _selectAll;

        public void SelectionChanged()
        {
            // LINQ All returns true for an empty sequence, so with no rows loaded SelectAll
            // becomes true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            
            RaiseCanExecuteChanged();
        }
        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization runs first, then the date range is initialized again and the
            // warehouse list is loaded.
            await base.InitializeInternal();

            ListFilterDateRange.Initialize();
            
            IList<WarehouseDto> warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);
            
            return true;
        }
        protected override IEnumerable<AvgDaysToPayReportItemViewModel> MapSearchResultToItems(
            IEnumerable<AvgDaysToPayReportListItemDto> items)
        {
            // Select is deferred, so each enumeration of the result resolves fresh row view
            // models. Each row gets a back-reference to this report before its DTO is set as
            // Model.
            return items.Select(x =>
            {
                var viewModel = DependencyContainer.Resolve<AvgDaysToPayReportItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            });
        }
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // With no date range view model or no range chosen, the null-conditionals leave
            // DateFrom and DateTo null instead of throwing.
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.CustomerId = SelectedCustomer?.Id;
            // Warehouses without an Id are dropped. A null selection leaves WarehouseIds null,
            // while an empty selection gives an empty list; for example, selecting ids 3, null and
            // 7 yields [3, 7].
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        }
        protected override async Task ClearFilter()
        {
            // Resets every filter input, then reloads the list. Warehouses are reset to an empty
            // collection rather than null, so ApplySearchParams afterwards sends an empty id list.
            SelectedCustomer = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ListFilterDateRange.Clear();
            
            _selectAll = false;
            // _selectAll is written directly because SelectAll has no setter, so the notification
            // must be raised by hand.
            RaisePropertyChanged(nameof(SelectAll));
            
            await RefreshData();
        }
        protected override async Task RefreshCounters()
        {
            AvgDaysToPayTotalsDto totals = await _reportService.LoadAvgDaysToPayReportTotals(Filter);
            // A null totals result keeps whatever Total was shown before.
            if (totals == null)
                return;
            Total = totals.TotalAmount;
        }
        protected override async Task<bool> InitColumnPicker()
        {
            // Builds ten column entries in this display order, each mapped with true, and hands
            // them to the column selector under the key AvgDaysToPayReportColumns.
            var items = new List<ColumnSelectorItemViewModel>();
            
            ColumnSelectorItemViewModel item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Order Type", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Due Date", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Order Number", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Memo", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Customer", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Account", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Amount", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Date", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Paid Date", true);
            items.Add(item);
            item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Days to Pay", true);
            items.Add(item);

            return await ColumnSelector.Init(items, "AvgDaysToPayReportColumns", true);
        }
        protected override void DestroyInternal()
        {
            // The base teardown runs first. Each quick-view panel is then destroyed and its
            // property set to null.
            base.DestroyInternal();
            
            ColumnSelector?.Destroy();
            
            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }
            if (CustomerCreditQuickViewDetailedPanel != null)
            {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }
        }
        
        //async commands
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // A filter with Skip 0 starts a new list and replaces Customers. Any later page, for
            // example Skip 20, is appended to the existing collection. The result is true only
            // when the page returned rows, so an empty page means there is nothing more to load.
            IList<CustomerShortDto> customers = await _customerService.SearchCustomersByName(filter, true);
            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            else
                Customers.AddRange(customers);

            return customers.Any();
        }

        //commands
        private bool CanSearch()
        {
            // Whether a search may run is left entirely to the date range filter, and it is false
            // when that filter is absent.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Exports the report for the current Filter, as last filled by ApplySearchParams, not for
        /// the rows on screen. The method is async void, so callers cannot await it.
        /// </summary>
        private async void ExportExcel()
        {
            var dialog = new SaveFileDialog()
            {
                Filter = "EXCEL files|*.xlsx",
                AddExtension = true,
                DefaultExt = ".xlsx",
            };
            // ShowDialog returns a nullable bool, and only an explicit true (the user chose a
            // file) continues.
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // The report stream is built by the service and disposed after the copy by
                    // await using.
                    await using Stream stream = await _reportService.BuildAvgDaysToPayExcelReport(Filter);
                    // FileMode.Create replaces an existing file of the same name rather than
                    // appending to it.
                    using (FileStream fileStream = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        await stream.CopyToAsync(fileStream);
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        
        protected void OpenSelectedItem()
        {
            // Does nothing when no row is selected.
            if (SelectedModel == null)
                return;

            // The row's order type and Id decide which transaction the navigation helper opens.
            _transactionNavigationHelper
                .OpenTransaction(SelectedModel.OrderType, SelectedModel.Id, null, null);
        }

        /// <summary>
        /// Invoices and customer credits each open their own quick-view panel and hide the other, so
        /// only one panel shows at a time; other row types have no quick view.
        /// </summary>
        private void ShowQuickView()
        {
            if (SelectedModel == null)
                return;

            // The two type checks are separate ifs. A row of any other type leaves both panels
            // exactly as they were.
            if (SelectedModel.OrderType == OMS.Shared.Common.Enums.BusinessObjectType.Invoice)
            {
                InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id);
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            if (SelectedModel.OrderType == OMS.Shared.Common.Enums.BusinessObjectType.CustomerCredit)
            {
                CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }
    }
}
