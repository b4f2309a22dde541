/*
 * Drives a sales-by-rep detail report screen. It holds the user's filter choices: customer,
 * customer types, warehouses, order number and type, plus several flags. Before each search it
 * copies those choices into the shared Filter, and it wraps every returned row in an item view
 * model. When the screen is opened with a filter in its navigation parameters,
 * InitViewParamsInternal stores that filter, and InitializeInternal later uses it to preselect
 * warehouses, alternative reps and the hide-excluded flag once the lookup lists are loaded. Report
 * totals come from a separate service call, Excel export saves a server-built stream to disk, and
 * rows open either a transaction or an invoice or customer-credit quick view.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using Flurl;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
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
using MireDex.Client.Commands;
using OMS.Measurements;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Settings;
using OMS.Navigation;

namespace OMS.ViewModels.Reports.SalesByRepDetailReport
{
    public partial class SalesByRepDetailReportViewModel : BaseSalesRepReportViewModel<CustomerSalesRepItemDetailListItemDto, CustomerSalesRepItemDetailFilter, SalesByRepDetailReportItemViewModel>
    {
        private readonly CustomerService _customerService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;

        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Each command property wraps one of the private methods below, so the view binds to the
        /// command and the method does the work.
        /// </summary>
        public AsyncDelegateCommand<OMS.Domain.Models.Filter.SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
        public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);
        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// The filter and total properties write their backing field and then raise a change
        /// notification, so bound controls update right after assignment.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); } }
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }
        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); } }
        public bool WithNoCustomerTypes { get => _withNoCustomerTypes; set { _withNoCustomerTypes = value; RaisePropertyChanged(() => WithNoCustomerTypes); } }
        public string OrderNumber { get => _orderNumber; set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); } }
        public BusinessObjectType? SelectedOrderType { get => _selectedOrderType; set { _selectedOrderType = value; RaisePropertyChanged(() => SelectedOrderType); } }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }
        public bool ExcludeInReview { get => _excludeInReview; set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); } }
        public bool IncludeProforma { get => _includeProforma; set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); } }
        public bool HideExcludeItems { get => _hideExcludeItems; set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); } }
        /// <summary>
        /// These totals are filled only by RefreshCounters from the totals service call, not summed
        /// from the loaded rows.
        /// </summary>
        public decimal AmountTotals { get => _amountTotals; set { _amountTotals = value; RaisePropertyChanged(() => AmountTotals); } }
        public decimal OpenBalance { get => _openBalance; set { _openBalance = value; RaisePropertyChanged(() => OpenBalance); } }
        public decimal TotalQtySold { get => _totalQtySold; set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); } }
        public decimal TotalQtyReturned { get => _totalQtyReturned; set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); } }
        public decimal TotalCredit { get => _totalCredit; set { _totalCredit = value; RaisePropertyChanged(() => TotalCredit); } }
        public decimal TotalDiscount { get => _totalDiscount; set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); } }
        public decimal TotalSale { get => _totalSale; set { _totalSale = value; RaisePropertyChanged(() => TotalSale); } }

        /// <summary>
        /// Read-only for the view; the value is recomputed in SelectionChanged and reset in
        /// ClearFilter, and each of them raises the notification by hand because there is no
        /// setter.
        /// </summary>
        public bool SelectAll => _selectAll;

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private bool _withNoCustomerTypes;
        private string _orderNumber;
        private BusinessObjectType? _selectedOrderType;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private bool _excludeInReview;
        private decimal _amountTotals;
        private decimal _openBalance;
        /// <summary>
        /// Warehouse ids taken from an incoming filter. They are kept here until InitializeInternal
        /// has loaded Warehouses and can match them to real items.
        /// </summary>
        private IList<long> _initWarehouseIds;

        /// <summary>
        /// The filter passed in through navigation, or null when the screen was opened without one;
        /// InitializeInternal reads HideExcludeItems and AltSalesRepIds from it.
        /// </summary>
        private CustomerSalesRepItemDetailFilter _initFilter;
        private bool _selectAll;
        private decimal _totalQtySold;
        private decimal _totalSale;
        private decimal _totalCredit;
        private decimal _totalDiscount;
        private decimal _totalQtyReturned;

        private bool _hideExcludeItems;
        private bool _includeProforma;

        public SalesByRepDetailReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger, SalesRepresentativeService salesRepService, SecurityManager securityManager, CustomerService customerService, CustomerTypeService customerTypeService, WarehouseService warehouseService, DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ITransactionNavigationHelper transactionNavigationHelper, InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel, CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel, ECommerceChannelService eCommerceChannelService,ICheckAdminVerificationManager checkAdminVerificationManager,DynamicDictionaryService dynamicDictionaryService, UserService userService, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _customerService = customerService;
            _customerService = customerService;
            _customerTypeService = customerTypeService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
            ColumnSelector = columnSelector;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            _navigationExplorer = navigationExplorer;
        }

        public void SelectionChanged()
        {
            // True only when every row is selected; for example, 3 rows with 2 selected give
            // false. Note that All returns true for an empty Items list.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Command availability can depend on the selection, so the commands are asked to
            // re-check CanExecute.
            this.RaiseCanExecuteChanged();
        }

        public override object GetHashId(ViewParams viewParams)
        {
            // A fresh Guid is returned on every call, so no two openings of this screen share an
            // id.
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // This block runs only when the caller passed a filter under "InputFilterParams"; the
            // sales rep is then read from "InputModel" and becomes the only selected rep.
            if (ViewParams.HasValue<CustomerSalesRepItemDetailFilter>("InputFilterParams"))
            {
                var filter = ViewParams.Get<CustomerSalesRepItemDetailFilter>("InputFilterParams");
                var salesRep = ViewParams.Get<SalesRepresentativeDto>("InputModel");
                _initFilter = filter;
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto> { salesRep };
                // The range is built empty and then given the incoming start and end dates, which
                // become the initial date range.
                InitDateRange = new DateRange(null, null) { StartDate = filter.DateFrom, EndDate = filter.DateTo };
                // The backing field is set directly, without a notification; InitializeInternal
                // later assigns the property from _initFilter.
                _hideExcludeItems = filter.HideExcludeItems;
                _initWarehouseIds = filter.WarehouseIds;
                // This placeholder carries only an Id (null when CustomerIds is null).
                // ApplySearchParams passes that Id to Filter.SetCustomer, so the first search is
                // limited to this customer.
                _selectedCustomer = new CustomerShortDto
                {
                    Id = filter.CustomerIds?.FirstOrDefault()
                };
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Both quick view panels are initialized before the lookup lists load, so
            // ShowQuickView can use them later.
            await InvoiceQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();

            // AltSalesReps is read further down for preselection, so the sales reps are loaded
            // first.
            await InitializeSalesRepsInternal();

            var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter());
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            var settings = await _companySettingsProvider.Get();
            // When the company setting is on, null is passed and no allocation type is filtered
            // out; otherwise only Store warehouses are requested.
            var warehouses = await _warehouseService.GetAllByAllocationType(settings.ShowWarehouseTypeStoreInStoreDropdown ? null : WarehouseAllocationType.Store);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // A value from the incoming filter wins over the company default. For example, with no
            // incoming filter and HideExcludeItemsByDefault true, HideExcludeItems becomes true.
            HideExcludeItems = _initFilter?.HideExcludeItems ?? settings.HideExcludeItemsByDefault;

            if (_initWarehouseIds?.Count > 0)
            {
                // Ids are matched against the loaded list, so an incoming id with no matching
                // warehouse is not selected.
                var warehouses2 =
                    Warehouses.WhereInBy(_initWarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses2);
            }

            if (_initFilter?.AltSalesRepIds?.Count > 0)
            {
                // Reps without an Id cannot match and are skipped.
                var altReps = AltSalesReps
                    .Where(x => x.Id.HasValue && _initFilter.AltSalesRepIds.Contains(x.Id.Value)).ToList();
                SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(altReps);
            }

            // Base initialization runs last, after every preselection above is in place.
            return await base.InitializeInternal();
        }

        protected override IEnumerable<SalesByRepDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<CustomerSalesRepItemDetailListItemDto> items)
        {
            // The projection is deferred: item view models are resolved when the caller enumerates
            // the result, and again on each new enumeration.
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<SalesByRepDetailReportItemViewModel>();
                // Each row keeps a reference to this view model as its parent.
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
        }


        protected override void ApplySearchParams()
        {
            // The base fills the shared filter fields first; the lines below add or overwrite the
            // fields specific to this report.
            base.ApplySearchParams();

            Filter.SetCustomer(SelectedCustomer?.Id);
            // A null selection gives a null list rather than an empty one, and entries whose Id is
            // null are dropped.
            Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.WithNoCustomerTypes = WithNoCustomerTypes;
            // The rep id list is overwritten here from SelectedSalesReps after the base call.
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.OrderNumbers = OrderNumber;
            Filter.Type = SelectedOrderType;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // The screen offers an opt-in for proforma, while the filter uses an exclude flag,
            // hence the negation.
            Filter.ExcludeProforma = !IncludeProforma;
            Filter.ExcludeInReview = ExcludeInReview;
            // These two flags are forced to false on every search and cannot be changed from this
            // screen.
            Filter.OrderByCustomer = false;
            Filter.NeedItemDetail = false;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            SelectedCustomer = null;
            // Selections are reset to new empty collections, not null; ApplySearchParams then
            // sends empty id lists.
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            WithNoCustomerTypes = false;
            OrderNumber = null;
            SelectedOrderType = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ExcludeInReview = false;
            IncludeProforma = false;
            HideExcludeItems = false;
            _selectAll = false;
            // SelectAll has no setter, so the notification is raised by hand after the field is
            // reset.
            RaisePropertyChanged(() => SelectAll);
            // The data is reloaded at once with the cleared filter.
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // The totals use the same Filter as the list, so they describe the rows the current
            // search returned.
            var totals = await _reportService.LoadSalesByCustomerSalesRepItemDetailTotals(Filter);
            if (totals == null)
                return;
            AmountTotals = totals.AmountTotals;
            OpenBalance = totals.OpenBalance;
            TotalQtySold = totals.TotalQtySold;
            TotalQtyReturned = totals.TotalQtyReturned;
            TotalSale = totals.TotalSoldAmount;
            TotalDiscount = totals.TotalDiscount;
            TotalCredit = totals.TotalCredit;
        }

        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // A local helper that resolves one column item and appends it to the list, so the
            // columns appear in the order they are added.
            void AddColumn(string header, Func<bool> isHidden = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(header, true, isHidden, null);
                columns.Add(column);
            }

            AddColumn("Sales Rep");
            AddColumn("Alternative Rep");
            AddColumn("Order Type");
            AddColumn("Order Date");
            AddColumn("Order Number");
            AddColumn("Customer");
            AddColumn("Qty Sold");
            AddColumn("Qty Returned");
            // This column's hidden callback reads HideExcludeItems each time it is called, so the
            // column follows the current flag.
            AddColumn("Excluded Item Sales", () => HideExcludeItems);
            AddColumn("Orders Total Amount");
            AddColumn("Discount");
            AddColumn("Open Balance");
            AddColumn("Customer Type");
            AddColumn("Store");

            // The key string names where this report's column choices are stored, separate from
            // other reports.
            return await ColumnSelector.Init(columns, "SalesByRepDetailReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The panels are destroyed and then set to null, so a second DestroyInternal call
            // skips them.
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

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // The search is paged: a Skip of 0 starts a new list, and any later page is appended
            // to the current one.
            var customers = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            // Returns whether this page held any customers; an empty page returns false.
            return customers.Any();
        }

        private bool CanSearch()
        {
            // Returns false when there is no date range view model; otherwise the date range
            // decides.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = "Sales By Rep Detailed Report.xlsx",
                Filter = "Excel file (.xlsx)|*.xlsx",
                DefaultExt = ".xlsx",
                AddExtension = true
            };

            // Nothing happens when the user cancels the save dialog.
            if (dialog.ShowDialog() == true)
            {
                // The server builds the workbook from the current Filter; a null stream means no
                // data matched, and the user is alerted instead of getting a file.
                using (var stream = await _reportService.BuildSalesByRepDetailExcelReport(Filter))
                {
                    if (stream == null)
                    {
                        await _dialogHelper.ShowAlert("No data", "No data found for selected filter");
                        return;
                    }
                    // FileMode.Create overwrites any file that already exists at the chosen path.
                    using (var fileStream = new FileStream(dialog.FileName, FileMode.Create))
                    {
                        await stream.CopyToAsync(fileStream);
                        // The saved file is opened right after the copy so the user sees the
                        // result.
                        _dialogHelper.OpenFile(dialog.FileName);
                    }
                }
            }
        }



        protected void OpenSelectedItem()
        {
            // A transaction can be opened only when the row has an order type, since that type
            // decides which screen to open.
            if (SelectedModel == null || !SelectedModel.OrderType.HasValue)
                return;

            _transactionNavigationHelper.OpenTransaction(SelectedModel.OrderType.Value, SelectedModel.Id);
        }

        /// <summary>
        /// Opens the quick view of the selected row's document (invoice or customer credit) and
        /// hides the other panel; rows without a document id or of another type open nothing.
        /// </summary>
        private void ShowQuickView()
        {
            if (SelectedModel?.Id == null)
                return;

            switch (SelectedModel.OrderType)
            {
                case BusinessObjectType.Invoice:
                    InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id);
                    CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                    break;

                case BusinessObjectType.CustomerCredit:
                    CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
                    InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                    break;
            }
        }
    }
}
