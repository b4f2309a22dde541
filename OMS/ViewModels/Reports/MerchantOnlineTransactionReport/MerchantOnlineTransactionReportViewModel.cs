/*
 * A WPF list view model for a report of merchant online card transactions, which filters by date
 * range, payment provider, access setting, customer and card fields, and shows running totals.
 * Before a load, ApplySearchParams copies the view model's filter state into Filter,
 * RefreshCounters fills the three totals, and LoadMore pages forward using LastTransactionDate as
 * a cursor. Changing ProviderType reloads the access settings in the background, and for one
 * provider it also clears the filters. The rows a user ticks drive payment creation and the
 * deposit editor. Four quick-view panels are kept so that only one shows at a time.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Client.Data.Enums;
using OMS.Controls;
using OMS.Domain;
using OMS.Domain.Models.Filter;
using OMS.Extensions;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Filter.Reports;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.Reports;
using OMS.Reports.Client.Services;
using OMS.Domain.Enums;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace OMS.ViewModels.Reports.MerchantOnlineTransactionReport
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class MerchantOnlineTransactionReportViewModel: ListViewModel<MerchantOnlineTransactionsReportListItemDto, MerchantOnlineTransactionsReportFilter, MerchantOnlineTransactionReportItemViewModel>
    {
        /// <summary>
        /// Has no public setter; only SelectionChanged and the two clear methods change it, each
        /// raising the change notification by hand.
        /// </summary>
        private bool _selectAll;
        private bool _notExistInSystem;
        private bool _canChangeAccessSetting;
        private bool _filterWithCustomerId;
        private string _paymentNumber;
        private string _nameOnCard;
        private string _maskedCreditCardNumber;
        private string _batchNumber;
        private string _banquestFilterErrorMessage;
        private decimal _totalPaymentsAmount;
        private decimal _totalSalesAmount;
        private decimal _totalCreditsAmount;
        private decimal? _amount;
        private PaymentProviderType _providerType;
        private IList<PaymentProviderType> _providerTypes;
        /// <summary>
        /// Paging cursor: it holds a value only while LoadMore runs and is null at every other
        /// time.
        /// </summary>
        private DateTime? _lastTransactionDate;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private readonly MerchantSettingsService _merchantSettingsService;
        private readonly MerchantPaymentService _merchantPaymentService;
        private readonly CustomerService _customerService;
        private readonly ReportDataSourceService _service;
        private readonly DialogHelper _dialogHelper;
        private readonly MessageDialog _messageDialog;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly NavigationExplorer _explorer;

        #region Props
        public MerchantOnlineTransactionFilterViewModel MerchantOnlineTransactionFilter { get; set; }

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

        public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Read-only for bindings; it reflects the tick state that SelectionChanged computes, not
        /// user input.
        /// </summary>
        public bool SelectAll => _selectAll;

        public bool NotExistInSystem { get => _notExistInSystem; set { _notExistInSystem = value; RaisePropertyChanged(nameof(NotExistInSystem)); } }

        public bool FilterWithCustomerId { get => _filterWithCustomerId; set { _filterWithCustomerId = value; RaisePropertyChanged(nameof(FilterWithCustomerId)); } }

        public bool CanChangeAccessSetting { get => _canChangeAccessSetting; set { _canChangeAccessSetting = value; RaisePropertyChanged(nameof(CanChangeAccessSetting)); } }
        public string PaymentNumber { get => _paymentNumber; set { _paymentNumber = value; RaisePropertyChanged(nameof(PaymentNumber)); } }
        public string NameOnCard { get => _nameOnCard; set { _nameOnCard = value; RaisePropertyChanged(nameof(NameOnCard)); } }
        public string MaskedCreditCardNumber { get => _maskedCreditCardNumber; set { _maskedCreditCardNumber = value; RaisePropertyChanged(nameof(MaskedCreditCardNumber)); } }
        public string BatchNumber { get => _batchNumber; set { _batchNumber = value; RaisePropertyChanged(nameof(BatchNumber)); } }

        public decimal? Amount { get => _amount; set { _amount = value; RaisePropertyChanged(nameof(Amount)); } }

        public decimal TotalPaymentsAmount { get => _totalPaymentsAmount; set { _totalPaymentsAmount = value; RaisePropertyChanged(nameof(TotalPaymentsAmount)); } }

        public decimal TotalSalesAmount { get => _totalSalesAmount; set { _totalSalesAmount = value; RaisePropertyChanged(nameof(TotalSalesAmount)); } }

        public decimal TotalCreditsAmount { get => _totalCreditsAmount; set { _totalCreditsAmount = value; RaisePropertyChanged(nameof(TotalCreditsAmount)); } }

        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers)); } }

        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); } }
        
        public string BanquestFilterErrorMessage { get => _banquestFilterErrorMessage; set { _banquestFilterErrorMessage = value; RaisePropertyChanged(nameof(BanquestFilterErrorMessage)); } }

        public DateTime? LastTransactionDate { get => _lastTransactionDate; set { _lastTransactionDate = value; RaisePropertyChanged(nameof(LastTransactionDate)); } }

        /// <summary>
        /// Every assignment, including one with the same value, starts UpdateAccessSettings without
        /// awaiting it. The setter returns before the access settings are reloaded, and Forget
        /// means nothing here observes a failure.
        /// </summary>
        public PaymentProviderType ProviderType { get => _providerType; set { _providerType = value; RaisePropertyChanged(nameof(ProviderType)); UpdateAccessSettings().Forget(); } }

        public IList<PaymentProviderType> ProviderTypes { get => _providerTypes; set { _providerTypes = value; RaisePropertyChanged(nameof(ProviderTypes)); } }

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the injected services and sub view models. Both filter view models get
        /// ParentViewModel set to this instance so they can reach the report, and the same
        /// ReportDataSourceService goes both to the base list and to _service for the totals and
        /// the export.
        /// </summary>
        public MerchantOnlineTransactionReportViewModel(ViewParams viewParams, ReportDataSourceService service, MerchantPaymentService merchantPaymentService,
            CustomerService customerService,
            NavigationManager navigationManager, Messenger messenger, MerchantOnlineTransactionFilterViewModel merchantOnlineTransactionFilter,
            ListFilterDateRangeRequiredViewModel listFilterDateRange,
            ColumnSelectorViewModel columnSelector, DialogHelper dialogHelper, MerchantSettingsService merchantSettingsService,
            ICheckAdminVerificationManager checkAdminVerificationManager, ITransactionNavigationHelper transactionNavigationHelper, MessageDialog messageDialog,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            InvoiceQuickViewPanelViewModel invoiceQuickViewDetailedPanel,
            InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel, NavigationExplorer explorer) : base(viewParams, service,
            navigationManager, messenger)
        {
            _service = service;
            _merchantSettingsService = merchantSettingsService;
            _merchantPaymentService = merchantPaymentService;
            _customerService = customerService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _messageDialog = messageDialog;
            // Filter
            ListFilterDateRange = listFilterDateRange;
            ListFilterDateRange.ParentViewModel = this;
            MerchantOnlineTransactionFilter = merchantOnlineTransactionFilter;
            MerchantOnlineTransactionFilter.ParentViewModel = this;
            // Columns
            ColumnSelector = columnSelector;

            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewDetailedPanel;
            InvoiceBulkPaymentQuickViewDetailedPanel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
            _explorer = explorer;
        }

        #endregion

        #region Commands

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

        /// <summary>
        /// Takes the row's DTO as its parameter; ShowQuickView picks the panel or window from the
        /// row's payment type.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand => GetCommand<DelegateCommand, MerchantOnlineTransactionsReportListItemDto>(() => ShowQuickViewCommand, ShowQuickView);
        /// <summary>
        /// Guarded by CanCreatePayment. SelectionChanged calls RaiseCanExecuteChanged after each
        /// tick change, so the guard is checked against the current selection.
        /// </summary>
        public SimpleAsyncDelegateCommand CreatePaymentCommand => 
            GetAsyncCommand(() => CreatePaymentCommand, CreatePaymentAsync, CanCreatePayment);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => 
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        /// <summary>
        /// Takes the NameDto of an order linked to a row; OpenOrder chooses the quick-view panel
        /// from its BusinessObjectType.
        /// </summary>
        public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);
        /// <summary>
        /// Guarded by CanMakeDeposit, which needs at least one ticked row that already has a
        /// payment.
        /// </summary>
        public DelegateCommand MakeDepositCommand => GetCommand(() => MakeDepositCommand, MakeDeposit, CanMakeDeposit);

        #endregion

        /// <summary>
        /// Both filter view models are initialized before ProviderType is set, because the setter's
        /// background reload reads and writes MerchantOnlineTransactionFilter. NoItems is computed
        /// from the current Items before the base initialization runs.
        /// </summary>
        public override async Task Initialize()
        {
            await ListFilterDateRange.Initialize();
            await MerchantOnlineTransactionFilter.Initialize();
            ProviderType = PaymentProviderType.Converge;
            NoItems = Items.Count == 0;
            await base.Initialize();
        }

        #region Methods

        /// <summary>
        /// Enumerable.All returns true on an empty sequence, so with no rows loaded SelectAll
        /// becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A null result passes through as null. The Select is lazy, so each enumeration resolves a
        /// fresh row view model for every DTO and starts its Initialize again without awaiting it.
        /// </summary>
        protected override IEnumerable<MerchantOnlineTransactionReportItemViewModel> MapSearchResultToItems(
            IEnumerable<MerchantOnlineTransactionsReportListItemDto> items)
        {
            if (items == null)
            {
                return null;
            }
            return items.Select(x =>
            {
                // Each row comes from the dependency container and gets this view model as its
                // parent, so a row can reach back to the report.
                var item = DependencyLocatorBase.DependencyContainer.Resolve<MerchantOnlineTransactionReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                item.Initialize().Forget();
                return item;
            });
        }
        /// <summary>
        /// The base parameters are applied first and these assignments overwrite them. A missing
        /// date range, access setting or customer becomes null in Filter. The current totals and
        /// the LastTransactionDate cursor go into Filter as well, so a load made during LoadMore
        /// carries the cursor.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ProviderType = ProviderType;
            Filter.AccessSettingId = MerchantOnlineTransactionFilter?.SelectedAccessSetting?.Id;
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.CustomerName = SelectedCustomer?.Name;
            Filter.PaymentNumber = PaymentNumber;
            Filter.NameOnCard = NameOnCard;
            Filter.MaskedCreditCardNumber = MaskedCreditCardNumber;
            Filter.BatchNumber = BatchNumber;
            Filter.Amount = Amount;
            Filter.NotExistInSystem = NotExistInSystem;
            Filter.FilterWithCustomerId = FilterWithCustomerId;
            Filter.LastTransactionDate = LastTransactionDate;
            Filter.TotalPaymentsAmount = TotalPaymentsAmount;
            Filter.TotalCreditsAmount = TotalCreditsAmount;
            Filter.TotalSalesAmount = TotalSalesAmount;
            ColumnSelector.Refresh();
        }

        /// <summary>
        /// Resets the user-editable filters and the select-all flag, then reloads. ProviderType,
        /// the totals and LastTransactionDate are left as they are. UpdateAccessSettings also calls
        /// this, so choosing that one provider clears the filters and reloads as well.
        /// </summary>
        protected override async Task ClearFilter()
        {
            ListFilterDateRange.Clear();
            MerchantOnlineTransactionFilter.Clear();
            PaymentNumber = null;
            NameOnCard = null;
            MaskedCreditCardNumber = null;
            SelectedCustomer = null;
            BatchNumber = null;
            Amount = null;
            FilterWithCustomerId = false;
            NotExistInSystem = false;
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            await RefreshData();
        }
        /// <summary>
        /// Unlike ClearFilter, it keeps PaymentNumber and the merchant filter, turns off date range
        /// validation, and does not reload.
        /// </summary>
        protected void ClearFilterForPayment()
        {
            ListFilterDateRange.Clear();
            ListFilterDateRange.DisabledValidation = true;
            NameOnCard = null;
            MaskedCreditCardNumber = null;
            SelectedCustomer = null;
            BatchNumber = null;
            Amount = null;
            FilterWithCustomerId = false;
            NotExistInSystem = false;
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
        }
        
        /// <summary>
        /// Sends the Filter as last applied; a null response leaves the previous totals shown.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var counters = await _service.LoadMerchantOnlineTransactionsReportTotalAsync(Filter);
            if (counters == null) return;
            TotalPaymentsAmount = counters.TotalPaymentsAmount;
            TotalSalesAmount = counters.TotalSalesAmount;
            TotalCreditsAmount = counters.TotalCreditsAmount;
        }

        /// <summary>
        /// Builds 17 column entries, each resolved from the container and mapped by a fixed header,
        /// then passes the list and a fixed key string to ColumnSelector.Init. Its result is this
        /// method's result.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var customerNameColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            customerNameColumn.Map("Customer Name", true);
            columns.Add(customerNameColumn);

            var paymentNumberColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            paymentNumberColumn.Map("Payment #", true);
            columns.Add(paymentNumberColumn);

            var orderIdColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            orderIdColumn.Map("Order #", true);
            columns.Add(orderIdColumn);

            var appliedToColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            appliedToColumn.Map("Applied To", true);
            columns.Add(appliedToColumn);

            var depositStatusColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            depositStatusColumn.Map("Deposit Status", true);
            columns.Add(depositStatusColumn);

            var paymentAmountColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            paymentAmountColumn.Map("Payment Amount", true);
            columns.Add(paymentAmountColumn);

            var paymentDateColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            paymentDateColumn.Map("Payment Date", true);
            columns.Add(paymentDateColumn);

            var commandColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            commandColumn.Map("Command", true);
            columns.Add(commandColumn);

            var typeColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            typeColumn.Map("Type", true);
            columns.Add(typeColumn);

            var createdDateColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            createdDateColumn.Map("Create Date", true);
            columns.Add(createdDateColumn);

            var authCodeColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            authCodeColumn.Map("Auth Code", true);
            columns.Add(authCodeColumn);

            var referenceNumberColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            referenceNumberColumn.Map("Reference Number", true);
            columns.Add(referenceNumberColumn);

            var nameOnCardColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            nameOnCardColumn.Map("Name on Card", true);
            columns.Add(nameOnCardColumn);

            var cardTypeColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            cardTypeColumn.Map("Card Type", true);
            columns.Add(cardTypeColumn);

            var maskedCreditCardColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            maskedCreditCardColumn.Map("Masked Credit Card #", true);
            columns.Add(maskedCreditCardColumn);

            var batchNumberColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            batchNumberColumn.Map("Batch #", true);
            columns.Add(batchNumberColumn);

            var softwareNameColumn = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            softwareNameColumn.Map("Software Name", true);
            columns.Add(softwareNameColumn);

            return await ColumnSelector.Init(columns, "MerchantOnlineTransactionsReportColumns");
        }

        /// <summary>
        /// The four quick-view panels are initialized before the base list. The provider list is
        /// built afterwards from the enum, dropping None and two other members, so a user can never
        /// pick None from it.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InvoiceQuickViewDetailedPanel.Initialize();
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await InvoiceBulkPaymentQuickViewDetailedPanel.Initialize();

            await base.InitializeInternal();

            ProviderTypes = Enum.GetValues(typeof(PaymentProviderType)).Cast<PaymentProviderType>().Where(x =>
                x is not (PaymentProviderType.None or PaymentProviderType.Solipay or PaymentProviderType.PayPal))
                .ToList();

            return true;
        }

        /// <summary>
        /// The panels are destroyed and released one by one, with null checks so the method can run
        /// safely if a panel is already gone. The two filter view models are only dereferenced, not
        /// destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ListFilterDateRange = null;
            MerchantOnlineTransactionFilter = null;

            if (InvoiceQuickViewDetailedPanel != null)
            {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }

            if (SaleOrderQuickViewDetailedPanel != null)
            {
                SaleOrderQuickViewDetailedPanel.Destroy();
                SaleOrderQuickViewDetailedPanel = null;
            }

            if (CustomerCreditQuickViewDetailedPanel != null)
            {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }

            if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
            {
                InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
                InvoiceBulkPaymentQuickViewDetailedPanel = null;
            }
        }

        /// <summary>
        /// The cursor is the newest CreateDate among the loaded rows; for rows created at 10:00 and
        /// 10:05 it is 10:05. It is set before the load so ApplySearchParams can put it into
        /// Filter, and it is reset to null afterwards so later searches start from the beginning.
        /// The totals are reloaded after the page arrives.
        /// </summary>
        protected override async Task LoadMore()
        {
            if (Items.Any())
            {
                LastTransactionDate = Items.Max(item => item.Model.CreateDate);
            }
            await base.LoadInternal(true, false);
            await RefreshCounters();
            LastTransactionDate = null;
        }
        /// <summary>
        /// If the save dialog is cancelled or returns an empty name, the method stops before any
        /// export request is sent.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            var filePath = string.Empty;
            var saveFileDialog = new SaveFileDialog();
            if (saveFileDialog.ShowDialog() == true)
            {
                filePath = saveFileDialog.FileName;
            }
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // The export is built from a copy of Filter, so it reflects the parameters last
            // applied by a search, not filter edits made since then.
            var memoryStream = await _service.BuildMerchantOnlineTransactionsExcelReportAsync(new MerchantOnlineTransactionsReportFilter(Filter));
            var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            await memoryStream.CopyToAsync(fileStream);
            await memoryStream.DisposeAsync();
            await fileStream.DisposeAsync();
        }

        /// <summary>
        /// Sends the ticked rows to the payment service for the current ProviderType. The busy
        /// state is cleared and the list reloaded in the finally block, so this also happens after
        /// a failed result or an exception.
        /// </summary>
        private async Task CreatePaymentAsync()
        {
            Wait();
            try
            {

                var models = Items.Where(x => x.Selected)
                    .Select(x => x.Model)
                    .ToList();

                // For rows that have a Customer object, its id and name are copied into the flat
                // CustomerId and CustomerName fields before sending. Rows without one keep
                // whatever those fields already held.
                foreach (var model in models.Where(x => x.Customer != null))
                {
                    model.CustomerId = model.Customer.Id;
                    model.CustomerName = model.Customer.Name;
                }

                var createDto = new MerchantOnlineTransactionsReportCreateDto()
                {
                    ProviderType = ProviderType,
                    Models = models
                };

                var result = await _merchantPaymentService.CreateMerchantOnlineTransactionPayment(createDto);
                if (!result.IsSuccess)
                {
                    _messageDialog.Show(result.ErrorMessage, MessageType.Error);
                }
                else
                {
                    // On success, a transaction view opens for each created payment id. A null or
                    // empty id list opens nothing.
                    if (result.Result?.Count > 0)
                    {
                        foreach (var createdPaymentId in result.Result)
                        {
                            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, createdPaymentId);
                        }
                    }
                }
            }
            finally
            {
                Wait(false);
                await RefreshData();
            }
        }

        /// <summary>
        /// Skip 0 marks a new search, which replaces the collection; any other Skip appends a page.
        /// For example, Skip 0 returning 20 customers replaces the list, and a later Skip 20
        /// returning none appends nothing and returns false. The return value tells the caller
        /// whether this page had results.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var result = await _customerService.SearchCustomersByName(filter);
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            }
            else
            {
                Customers.AddRange(result);
            }
            return result.Any();
        }

        /// <summary>
        /// Needs at least one ticked row, no ticked row that already has a PaymentId, and no ticked
        /// row with validation errors. Two ticked rows where one already has a PaymentId give
        /// false. The All check is true for an empty selection, but anyCheckedItem rules that case
        /// out.
        /// </summary>
        private bool CanCreatePayment()
        {
            var anyCheckedItem = Items.Any(x => x.Selected);
            var anyCheckedItemWithPaymentId = Items.Any(x => x.Selected && x.Model.PaymentId != null);
            var anyCheckedItemWithoutError = Items.Where(x => x.Selected).All(x => !x.HasErrors);

            return anyCheckedItem && !anyCheckedItemWithPaymentId && anyCheckedItemWithoutError;
        }

        /// <summary>
        /// Remembers the selected access setting id before the list is replaced. If that id exists
        /// in the new list it stays selected; if it is missing, the selection becomes null. With no
        /// previous selection, the first setting marked Default is chosen, or null if none is.
        /// </summary>
        private async Task UpdateAccessSettings()
        {
            var accessSettingId = MerchantOnlineTransactionFilter.SelectedAccessSetting?.Id;

            MerchantOnlineTransactionFilter.AccessSettings = await _merchantSettingsService.LoadAccessSettings(ProviderType);
            if (!string.IsNullOrEmpty(accessSettingId))
            {
                MerchantOnlineTransactionFilter.SelectedAccessSetting =
                    MerchantOnlineTransactionFilter.AccessSettings.FirstOrDefault(x => x.Id.Equals(accessSettingId));
            }
            else
            {
                MerchantOnlineTransactionFilter.SelectedAccessSetting = MerchantOnlineTransactionFilter.AccessSettings.FirstOrDefault(x => x.Default);
            }

            // True for every provider except None.
            CanChangeAccessSetting = ProviderType != PaymentProviderType.None;

            // For this provider alone, the error message is shown and ClearFilter runs, which also
            // reloads the list; for any other provider the message is cleared.
            if (ProviderType == PaymentProviderType.Banquest)
            {
                BanquestFilterErrorMessage = Dictionary.BanquestFilterErrorMessage;
                await ClearFilter();
            }
            else
            {
                BanquestFilterErrorMessage = null;
            }
        }

        /// <summary>
        /// Searching is allowed when the merchant filter allows it and either a payment number or a
        /// searchable date range is given. A missing sub view model counts as not searchable.
        /// </summary>
        private bool CanSearch()
        {
            return (!string.IsNullOrEmpty(PaymentNumber)
                    && (MerchantOnlineTransactionFilter?.CanSearch() ?? false)) ||
                   ((ListFilterDateRange?.CanSearch() ?? false)
                    && (MerchantOnlineTransactionFilter?.CanSearch() ?? false));
        }

        /// <summary>
        /// Resets the paging cursor and zeroes the totals before deciding. A full date range is
        /// checked first; if no full date range is set, a load happens only when PaymentNumber is
        /// filled, otherwise nothing is loaded and the totals stay at zero.
        /// </summary>
        public override async Task Search()
        {
            LastTransactionDate = null;
            TotalPaymentsAmount = 0;
            TotalSalesAmount = 0;
            TotalCreditsAmount = 0;
            if (ListFilterDateRange.DateRange is not null &&
                ListFilterDateRange.DateRange.EndDate is not null && ListFilterDateRange.DateRange.StartDate is not null)
            {
                // TotalDays includes fractions and the comparison is strict. A range of January 1
                // to April 15 (104 days) is rejected with an error and nothing reloads, while
                // exactly 100 days is accepted.
                if ((ListFilterDateRange.DateRange.EndDate.Value - ListFilterDateRange.DateRange.StartDate.Value).TotalDays > 100)
                {
                    _messageDialog.Show(Dictionary.UserCanSelectOnlyDateIn100DaysRange, MessageType.Error);
                    return;

                }

                await RefreshData();
                return;
            }
            if (!string.IsNullOrEmpty(PaymentNumber))
            {
                await RefreshData();
            }
        }

        /// <summary>
        /// Rows of the invoice payment type open the full payment transaction and leave the panels
        /// untouched. Every other type shows the bulk payment panel for the row's PaymentId and
        /// hides the other three, so one panel is visible.
        /// </summary>
        private void ShowQuickView(MerchantOnlineTransactionsReportListItemDto model)
        {
            if (model.MerchantPaymentType == MerchantPaymentType.Invoice)
            {
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, model.PaymentId);
                return;
            }
            InvoiceBulkPaymentQuickViewDetailedPanel.Show(model.PaymentId);
            InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
            CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        /// <summary>
        /// A null order or a BusinessObjectType other than the three handled here changes nothing.
        /// Each handled type shows its own panel for order.Id and hides the other three.
        /// </summary>
        private void OpenOrder(NameDto order)
        {
            if (order?.BusinessObjectType == BusinessObjectType.Invoice)
            {
                InvoiceQuickViewDetailedPanel.Show(order.Id);
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            if (order?.BusinessObjectType == BusinessObjectType.CustomerCredit)
            {
                CustomerCreditQuickViewDetailedPanel.Show(order.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            if (order?.BusinessObjectType == BusinessObjectType.SaleOrder)
            {
                SaleOrderQuickViewDetailedPanel.Show(order.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }

        /// <summary>
        /// Collects the ticked rows that already have a payment. The description prefers the linked
        /// Customer's name and falls back to the row's flat CustomerName.
        /// </summary>
        private void MakeDeposit()
        {
            var orders = Items.Where(x => x is { Selected: true, Model.PaymentId: not null })
                .Select(x => new NameDescriptionDto
                {
                    Id = x.Model.PaymentId,
                    Name = x.Model.PaymentNumber,
                    Description = x.Model.Customer?.Name ?? x.Model.CustomerName
                })
                .ToList();

            // ViewParams["OrderIds"] is written only when the list has entries; otherwise any
            // earlier value is left as it was. The deposit editor opens either way, though through
            // the command CanMakeDeposit guarantees at least one entry.
            if (orders.Any())
            {
                ViewParams["OrderIds"] = orders;
            }
            
            _explorer.ShowMakeDepositEdit();
        }

        /// <summary>
        /// Uses the same row test as MakeDeposit, so the command is enabled exactly when
        /// MakeDeposit would pass at least one payment.
        /// </summary>
        private bool CanMakeDeposit()
        {
            var anyCheckedItemWithPaymentId = Items.Any(x => x is { Selected: true, Model.PaymentId: not null });

            return anyCheckedItemWithPaymentId;
        }
        #endregion
    }
}
