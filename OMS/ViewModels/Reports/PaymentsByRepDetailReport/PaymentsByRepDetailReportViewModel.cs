/*
 * Drives a detail report of payments grouped by sales representative, where the filter is built
 * from the chosen customer, warehouses, reps, channels and application type, and rows come back as
 * item view models. InitViewParamsInternal may store an incoming filter and rep from the view
 * params. InitializeInternal loads the warehouse list, applies those stored values to the
 * selections and only then calls the base initialization. The base flow fills the Filter through
 * ApplySearchParams, and RefreshCounters loads the grand total with that same Filter. Commands
 * open a row's transaction, page through customers, export to Excel, and mark the selected payment
 * received or not received.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Flurl.Util;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.User;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;

namespace OMS.ViewModels.Reports.PaymentsByRepDetailReport
{
    public partial class PaymentsByRepDetailReportViewModel : BaseSalesRepReportViewModel<CustomerSalesRepDetailPaymentsListItemDto,
            CustomerSalesRepPaymentsDetailFilter, PaymentsByRepDetailReportItemViewModel>
    {
        /// <summary>
        /// The same service instance is also handed to the base class; it is kept here for totals
        /// and export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly PaymentService _paymentService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        public PaymentsByRepDetailReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            ColumnSelectorViewModel columnSelector,
            CustomerService customerService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            UserService userService,
            PaymentService paymentService,
            CompanySettingsProvider companySettingsProvider,
            InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel,
            NavigationExplorer navigationExplorer) : base(
            viewParams,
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
            _reportService = service;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _paymentService = paymentService;
            _companySettingsProvider = companySettingsProvider;
            // The detail panel is injected and owned here: it is initialized first in
            // InitializeInternal and destroyed and cleared in DestroyInternal.
            InvoiceBulkPaymentQuickViewDetailedPanel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
            ColumnSelector = columnSelector;
        }

        
        /// <summary>
        /// The command receives the clicked row view model as its parameter and passes it to
        /// OpenPaymentView.
        /// </summary>
        public virtual DelegateCommand OpenPaymentViewCommand => GetCommand<DelegateCommand, PaymentsByRepDetailReportItemViewModel>(() => OpenPaymentViewCommand, OpenPaymentView);

        /// <summary>
        /// Paged customer lookup for the customer picker; the result is true when the fetched page
        /// held any customers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
            => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        
        /// <summary>
        /// Both receipt commands act on SelectedModel, the current row, not on the rows whose
        /// Selected flag is set.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkAsReceivedCommand =>
            GetAsyncCommand(() => MarkAsReceivedCommand, MarkAsReceivedAsync);
        
        public SimpleAsyncDelegateCommand MarkAsNotReceivedCommand =>
            GetAsyncCommand(() => MarkAsNotReceivedCommand, MarkAsNotReceivedAsync);

        #region Properties

        public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Replaced when the first page of a customer search arrives and appended to for every
        /// later page.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        private CustomerShortDto _selectedCustomer;

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
            }
        }
        
        
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }
        
        /// <summary>
        /// Turned into a list of ids in ApplySearchParams; ClearFilter resets it to an empty
        /// collection rather than null.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        /// <summary>
        /// Set only when the view params carry "InputFilterParams"; read once by InitializeInternal
        /// to preset the selections.
        /// </summary>
        private CustomerSalesRepPaymentsDetailFilter _initFilter;

        private SalesRepresentativeDto _initSalesRep;

        /// <summary>
        /// Copied into the filter on every search and reset to null by ClearFilter.
        /// </summary>
        private ApplicationType? _applicationType;

        /// <summary>
        ///     Application type
        /// </summary>
        public ApplicationType? ApplicationType { get => _applicationType; set { _applicationType = value; RaisePropertyChanged(() => ApplicationType); } }

        /// <summary>
        /// Filled by RefreshCounters; when the server returns no totals the previous value stays.
        /// </summary>
        private decimal _total;

        /// <summary>
        ///     Total amount
        /// </summary>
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
        /// Recomputed only in SelectionChanged, so it reflects the row flags as of the last call to
        /// that method.
        /// </summary>
        private bool _selectAll;
        
        public bool SelectAll => _selectAll;
        #endregion
        
        /// <summary>
        /// Must be called after a row's Selected flag changes. All() is true for an empty sequence,
        /// so with no rows SelectAll reports true. The command states are re-evaluated afterwards.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        #region IKeyValuePair Members

        /// <summary>
        /// Each call yields a fresh Guid, so two requests for this view never produce the same id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        #endregion

        #region Base overrides

        /// <summary>
        /// The base class handles its own params first. The sales rep under "InputModel" is read
        /// without a presence check, and the incoming From/To dates seed the date range.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<CustomerSalesRepPaymentsDetailFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<CustomerSalesRepPaymentsDetailFilter>("InputFilterParams");
                _initSalesRep = ViewParams.Get<SalesRepresentativeDto>("InputModel");
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
            }
        }

        /// <summary>
        /// The detail panel and the sales reps are initialized first, and the warehouse list is
        /// loaded before the stored filter is applied to the selections. The base initialization
        /// runs last, so these selections are already in place when it does.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InvoiceBulkPaymentQuickViewDetailedPanel.Initialize();
            await InitializeSalesRepsInternal();

            var companySettings = await _companySettingsProvider.Get();

            // With ShowWarehouseTypeStoreInStoreDropdown off, only Stock allocation warehouses are
            // requested; with it on, null is passed and no type is specified.
            var warehouses = await _warehouseService.GetAllByAllocationType(
                !companySettings.ShowWarehouseTypeStoreInStoreDropdown ? 
                    WarehouseAllocationType.Stock : null);
            
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            
            if (_initSalesRep != null)
            {
                // Replaces any rep selection with exactly the incoming rep.
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto> { _initSalesRep };
            }

            if (_initFilter != null)
            {
                ExcludeChannels = _initFilter?.ExcludeChannels ?? false;
                
                if (_initFilter.WarehouseIds?.Count > 0)
                {
                    // Ids are matched against the loaded list, so an incoming id missing from
                    // Warehouses, such as a store excluded by the allocation type, is silently
                    // dropped.
                    var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
                }

                if (_initFilter.ChannelCustomerIds?.Count > 0)
                {
                    // Channels without a CustomerId can never match an incoming channel customer
                    // id.
                    var selectedChannels = Channels.Where(s => s.CustomerId.HasValue)
                        .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);
                    SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(selectedChannels);
                }

                if (_initFilter.CustomerId.HasValue)
                {
                    // The full customer is fetched by id so the picker can show it as the selected
                    // item.
                    var customer = await _customerService.LoadById(_initFilter.CustomerId.Value);
                    SelectedCustomer = customer;
                }
            }
            return await base.InitializeInternal();
        }

        protected override IEnumerable<PaymentsByRepDetailReportItemViewModel> MapSearchResultToItems(
            IEnumerable<CustomerSalesRepDetailPaymentsListItemDto> items)
        {
            // The projection is deferred, so view models are resolved only when the caller
            // enumerates it. Each row gets its own container-resolved view model linked back to
            // this report.
            return items.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByRepDetailReportItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // With only a start date, the end becomes the last second of that same day. For
            // example, a start at 10:00 on some day gives midnight plus one day minus one second,
            // which is 23:59:59 that day.
            if (Filter.DateFrom.HasValue && !Filter.DateTo.HasValue)
            {
                Filter.DateTo = Filter.DateFrom.Value
                    .Date.AddDays(1).AddSeconds(-1);
            }

            Filter.CustomerId = SelectedCustomer?.Id;
            // Warehouses without an Id are skipped, and a null selection yields a null list rather
            // than an empty one.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // Sales reps follow the same rule: unsaved entries are skipped and a null selection
            // gives null.
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // This report always sends IsCustomerFlow as false.
            Filter.IsCustomerFlow = false;
            Filter.ChannelCustomerIds = ReportsExtensions.ExtractCustomerIds(SelectedChannels);
            Filter.ExcludeChannels = ExcludeChannels;
            Filter.ApplicationType = ApplicationType;
        }

        /// <summary>
        /// The backing fields are written directly, and a single RaisePropertiesChanged then
        /// notifies the view, instead of one notification per setter. The data is reloaded
        /// afterwards with the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();

            _selectedCustomer = null;
            _selectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            _applicationType = null;

            RaisePropertiesChanged();

            await RefreshData();
        }

        /// <summary>
        /// The totals use the same Filter as the rows, so Total matches the current filter state.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadPaymentsByCustomerSalesRepDetailReportTotals(Filter);

            if (totals == null)
            {
                return;
            }

            Total = totals.TotalAmount;
        }

        /// <summary>
        /// Seven columns are registered in display order, each visible by default. The list and the
        /// key "PaymentsByRepDetailReportColumns" are passed to the shared column selector.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columnsPaymentViewModels = new List<ColumnSelectorItemViewModel>();

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Date", true);
            columnsPaymentViewModels.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Payment Number", true);
            columnsPaymentViewModels.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Amount", true);
            columnsPaymentViewModels.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Customer", true);
            columnsPaymentViewModels.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Rep", true);
            columnsPaymentViewModels.Add(item);
            
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Store", true);
            columnsPaymentViewModels.Add(item);
            
            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(
                "Created From", true);
            columnsPaymentViewModels.Add(item);

            return await ColumnSelector.Init(columnsPaymentViewModels, "PaymentsByRepDetailReportColumns", true);
        }

        /// <summary>
        /// The panel reference is cleared after Destroy, so a repeated call skips it instead of
        /// destroying it twice.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ColumnSelector?.Destroy();

            if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
            {
                InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
                InvoiceBulkPaymentQuickViewDetailedPanel = null;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Skip of 0 marks a new search and replaces the list; any other Skip appends the next
        /// page. An empty page returns false, which the paging command can use to stop fetching.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers =
                    new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }
            return customers.Any();
        }

        /// <summary>
        /// Returns false when no date range view model is present; otherwise the date range view
        /// model decides.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }
        
        /// <summary>
        /// The save dialog opens on the user's Desktop with an .xlsx name suggested and asks before
        /// overwriting.
        /// </summary>
        private async Task ExportExcel()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var dialog = new Microsoft.Win32.SaveFileDialog
            {
                InitialDirectory = path,
                DefaultExt = "xlsx",
                AddExtension = true,
                OverwritePrompt = true,
                FileName = "PaymentsByRepDetailReportExport",
                Filter = "Excel|*.xlsx"
            };

            var success = dialog.ShowDialog();

            // ShowDialog returns null or false on cancel, and nothing is exported in that case.
            // The workbook is fetched from the server only after a file name has been chosen.
            if (success != null && success.Value)
            {
                // The export stream from the server is copied into the chosen file.
                // FileMode.Create truncates an existing file, which the dialog has already
                // confirmed, and both streams are disposed when the method ends.
                await using var fileStream = await _reportService.ExportPaymentDetailsToCsvByRep(Filter);
                await using var stream = new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write);
                await fileStream.CopyToAsync(stream);
            }
        }

        /// <summary>
        /// Opens the row's payment in its own screen; with no row it does nothing.
        /// </summary>
        private void OpenPaymentView(PaymentsByRepDetailReportItemViewModel item)
        {
            // Covers both a null row and a row whose Id is null.
            if (item?.Id == null)
                return;

            _transactionNavigationHelper.OpenTransaction(item.Model.Type, item.Id);
        }

        /// <summary>
        /// SelectedModel is dereferenced without a null check, so a row must be selected. Only rows
        /// of type Payment are handled. The server is updated first, and then every loaded row with
        /// the same id and type is flagged received locally, so the grid reflects the change
        /// without a reload.
        /// </summary>
        private async Task MarkAsReceivedAsync()
        {
            if (SelectedModel.Id.HasValue)
            {
                if (SelectedModel.Model.Type == BusinessObjectType.Payment)
                {
                    await _paymentService.MarkAsReceived(SelectedModel.Id.Value);

                    var selectedPaymentVM =
                        Items.Where(x =>
                            x.Id == SelectedModel.Id &&
                            x.Model.Type == SelectedModel.Model.Type);
                    foreach (var paymentVM in selectedPaymentVM)
                    {
                        paymentVM.SetReceived();
                    }
                }
            }
        }
        
        /// <summary>
        /// This mirrors MarkAsReceivedAsync: it has the same preconditions and Payment-only rule,
        /// and every matching row is flagged not received after the server call.
        /// </summary>
        private async Task MarkAsNotReceivedAsync()
        {
            if (SelectedModel.Id.HasValue)
            {
                if (SelectedModel.Model.Type == BusinessObjectType.Payment)
                {
                    await _paymentService.MarkAsNotReceived(SelectedModel.Id.Value);

                    var selectedPaymentVM =
                        Items.Where(x =>
                            x.Id == SelectedModel.Id &&
                            x.Model.Type == SelectedModel.Model.Type);
                    foreach (var paymentVM in selectedPaymentVM)
                    {
                        paymentVM.SetNotReceived();
                    }
                }
            }
        }
        #endregion
    }
}
