/*
 * Drives a detailed payments-by-customer report: filter fields bound to the view are copied into
 * the base class's Filter, the server returns rows that are wrapped in item view models, and
 * footer totals come from a separate totals call. Setup runs in two stages. InitViewParamsInternal
 * reads an optional incoming filter into private seed fields, then InitializeInternal loads the
 * customer types, channels, warehouses and sales reps and turns those seed ids into selections
 * before handing off to the base. The same Filter also feeds the Excel export. Row commands open
 * documents or quick-view panels, and mark payments as received or not received, updating the
 * loaded rows after the server call.
 */
using Microsoft.VisualStudio.Threading;
using DevExpress.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.CashRegister.Services;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Mappers;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Reports.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Reports.PaymentsByCustomerDetailReport
{
    public partial class PaymentsByCustomerDetailReportViewModel : BaseSalesRepReportViewModel<PaymentByCustomerDetailListItemDto, PaymentByCustomerDetailFilter, PaymentsByCustomerDetailReportItemViewModel>, ICustomerReportViewModel
    {
        #region Services

        /// <summary>
        /// The same report service is passed to the base constructor; this class also uses it
        /// directly for the footer totals and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly CashRegisterService _cashRegisterService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Runs with this view model as its argument each time SelectedCustomer is assigned through
        /// its property.
        /// </summary>
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        /// <summary>
        /// Used only by the two mark-as-received commands.
        /// </summary>
        private readonly OMS.Remote.Services.Payment.PaymentService _paymentService;
        #endregion



        /// <summary>
        /// Only stores dependencies and wires the date-range child; no data is loaded here, because
        /// loading happens in InitializeInternal.
        /// </summary>
        public PaymentsByCustomerDetailReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger, ColumnSelectorViewModel columnSelector,
                                                       CustomerService customerService, WarehouseService warehouseService, DialogHelper dialogHelper, ITransactionNavigationHelper transactionNavigationHelper,
                                                       CashRegisterService cashRegisterService, ICheckAdminVerificationManager checkAdminVerificationManager,
                                                       InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel, CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel, InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel, 
                                                       CustomerTypeService customerTypeService, PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
                                                       SalesRepresentativeService salesRepService, SecurityManager securityManager, ECommerceChannelService eCommerceChannelService, OMS.Remote.Services.Dictionaries.DynamicDictionaryService dynamicDictionaryService,
                                                       ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, OMS.Remote.Services.User.UserService userService, OMS.Remote.Services.Payment.PaymentService paymentService,
                                                       OMS.Navigation.NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            ColumnSelector = columnSelector;
            // Assigned through the property, so the view is notified; the same instance is also
            // handed to the base constructor.
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            _paymentService = paymentService;
            
            // Gives the date-range child a back reference to this report.
            ListFilterDateRange.ParentViewModel = this;
            _eCommerceChannelService = eCommerceChannelService;
            _cashRegisterService = cashRegisterService;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            InvoiceBulkPaymentQuickViewDetailedPanel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
            _customerTypeService = customerTypeService;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        }

        #region Commands

        /// <summary>
        /// The command parameter is the grid row's item view model, and it is passed as-is to
        /// OpenTransaction.
        /// </summary>
        public virtual DelegateCommand OpenTransactionCommand => GetCommand<PaymentsByCustomerDetailReportItemViewModel>(() => OpenTransactionCommand, OpenTransaction);

        /// <summary>
        /// The parameter only needs to expose BusinessObjectType and Id; OpenInvoice decides from
        /// the type which panel or navigation to use.
        /// </summary>
        public DelegateCommand OpenInvoiceCommand => GetCommand<INameModel>(() => OpenInvoiceCommand, OpenInvoice);

        /// <summary>
        /// Paged customer lookup: a request with Skip 0 replaces Customers, any later page is
        /// appended, and the bool result reports whether the page had any rows.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
        /// <summary>
        /// Writes the server-built workbook for the current Filter to a file the user picks.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

        /// <summary>
        /// Paged cash-register lookup that follows the same replace-or-append rule as the customer
        /// search.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCashRegistersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCashRegistersCommand, SearchCashRegisters);

        /// <summary>
        /// Acts only when the selected row is a Payment with an id; see MarkAsReceivedAsync.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkAsReceivedCommand => GetAsyncCommand(() => MarkAsReceivedCommand, MarkAsReceivedAsync);

        /// <summary>
        /// Mirror of MarkAsReceivedCommand that clears the received state.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkAsNotReceivedCommand => GetAsyncCommand(() => MarkAsNotReceivedCommand, MarkAsNotReceivedAsync);
        #endregion

        #region Properties

        private ListFilterDateRangeRequiredViewModel _listFilterDateRange;
        /// <summary>
        /// Holds the payment date range that ApplySearchParams turns into Filter.DateFrom and
        /// DateTo, and whose CanSearch gates refreshes.
        /// </summary>
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get => _listFilterDateRange; set { _listFilterDateRange = value; RaisePropertyChanged(() => ListFilterDateRange); } }

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }        
        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
        public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }

        /// <summary>
        /// Order date range, separate from the payment date range; ClearFilter resets it to an
        /// empty DateRange rather than null.
        /// </summary>
        public DateRange OrderDate { get => _orderDate; set { _orderDate = value; RaisePropertyChanged(() => OrderDate); } }
        public PaymentType? PaymentType { get => _paymentType; set { _paymentType = value; RaisePropertyChanged(() => PaymentType); } }
        public MerchantTransactionStatus? Status { get => _status; set { _status = value; RaisePropertyChanged(() => Status); } }
        public MerchantPaymentType? Charge { get => _charge; set { _charge = value; RaisePropertyChanged(() => Charge); } }
        public decimal? AmountFrom { get => _amountFrom; set { _amountFrom = value; RaisePropertyChanged(() => AmountFrom); } }
        public decimal? AmountTo { get => _amountTo; set { _amountTo = value; RaisePropertyChanged(() => AmountTo); } }
        public decimal? TotalPaymentFrom { get => _totalPaymentFrom; set { _totalPaymentFrom = value; RaisePropertyChanged(() => TotalPaymentFrom); } }
        public decimal? TotalPaymentTo { get => _totalPaymentTo; set { _totalPaymentTo = value; RaisePropertyChanged(() => TotalPaymentTo); } }
        public CloseCashRegisterStatus? RegisterStatus { get => _registerStatus; set { _registerStatus = value; RaisePropertyChanged(() => RegisterStatus); } }
        public string PaymentNumber { get => _paymentNumber; set { _paymentNumber = value; RaisePropertyChanged(() => PaymentNumber); } }
        public string OrderNumber { get => _orderNumber; set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber); } }
        public string PaymentTypeNumber { get => _paymentTypeNumber; set { _paymentTypeNumber = value; RaisePropertyChanged(() => PaymentTypeNumber); } }
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(() => Customers); } }
        /// <summary>
        /// Every assignment, including the null written by ClearFilter, starts the preset command
        /// without awaiting it, and any exception is left to Forget. ApplySearchParams does not
        /// copy this value into Filter; only CustomerIds is sent.
        /// </summary>
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); } }
        /// <summary>
        /// Plain auto-property with no change notification; its value is seeded from the incoming
        /// filter and copied unchanged into Filter.CustomerIds.
        /// </summary>
        public IList<long> CustomerIds { get; set; }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

        public PaymentProviderType? ProviderType { get => _providerType; set { _providerType = value; RaisePropertyChanged(() => ProviderType); } }
        public ApplicationType? ApplicationType { get => _applicationType; set { _applicationType = value; RaisePropertyChanged(() => ApplicationType); } }
        //footer info:
        public decimal TotalPaymentAmount { get => _totalPaymentAmount; set { _totalPaymentAmount = value; RaisePropertyChanged(() => TotalPaymentAmount); } }
        /// <summary>
        /// Like the other footer totals, this is filled by RefreshCounters from the server totals
        /// for the whole Filter, not summed from the loaded Items.
        /// </summary>
        public decimal TotalPaymentsAppliedAmount { get => _totalPaymentsAppliedAmount; set { _totalPaymentsAppliedAmount = value; RaisePropertyChanged(() => TotalPaymentsAppliedAmount); } }
        public decimal TotalPaymentsAppliedOnAccount { get => _totalPaymentsAppliedOnAccount; set { _totalPaymentsAppliedOnAccount = value; RaisePropertyChanged(() => TotalPaymentsAppliedOnAccount); } }
        public decimal TotalRefundsAmount { get => _totalRefundsAmount; set { _totalRefundsAmount = value; RaisePropertyChanged(() => TotalRefundsAmount); } }
        public decimal TotalRefundsAppliedToCredit { get => _totalRefundsAppliedToCredit; set { _totalRefundsAppliedToCredit = value; RaisePropertyChanged(() => TotalRefundsAppliedToCredit); } }
        public decimal TotalRefundsAppliedToAccount { get => _totalRefundsAppliedToAccount; set { _totalRefundsAppliedToAccount = value; RaisePropertyChanged(() => TotalRefundsAppliedToAccount); } }
        public decimal TotalPaymentWithRefunds { get => _totalPaymentWithRefunds; set { _totalPaymentWithRefunds = value; RaisePropertyChanged(() => TotalPaymentWithRefunds); } }
        public decimal TotalTaxAmount { get => _totalTaxAmount; set { _totalTaxAmount = value; RaisePropertyChanged(() => TotalTaxAmount); } }
        public decimal TotalPaymentBeforeTax { get => _totalPaymentBeforeTax; set { _totalPaymentBeforeTax = value; RaisePropertyChanged(() => TotalPaymentBeforeTax); } }

        public ObservableRangeCollection<CashRegisterDto> CashRegisters { get => _cashRegisters; set { _cashRegisters = value; RaisePropertyChanged(() => CashRegisters); } }

        public CashRegisterDto SelectedCashRegister { get => _selectedCashRegister; set { _selectedCashRegister = value; RaisePropertyChanged(() => SelectedCashRegister); } }

        public ObservableCollection<ECommerceChannelListItemDto> Channels { get => _channels; set { _channels = value; RaisePropertyChanged(() => Channels); } }

        public ObservableCollection<ECommerceChannelListItemDto> SelectedChannels { get => _selectedChannels; set { _selectedChannels = value; RaisePropertyChanged(() => SelectedChannels); } }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); } }
        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); } }
        public bool ExcludeChannels { get => _excludeChannels; set { _excludeChannels = value; RaisePropertyChanged(() => ExcludeChannels); } }
        /// <summary>
        /// Read-only: it is recomputed in SelectionChanged and reset in ClearFilter, each of which
        /// raises the notification by hand.
        /// </summary>
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Besides filtering, this flag decides which order and proforma columns the column picker
        /// shows.
        /// </summary>
        public bool OnlyConnectedToProforma { get => _onlyConnectedToProforma; set { _onlyConnectedToProforma = value; RaisePropertyChanged(() => OnlyConnectedToProforma); } }

        #endregion

        #region Private Fields

        private OMS.Utils.ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        /// <summary>
        /// Set only from the incoming filter parameters and never edited in the view; it is sent as
        /// Filter.ExtendedPaymentType and cleared by ClearFilter.
        /// </summary>
        private ExtendedPaymentType? _extendedPaymentType;
        /// <summary>
        /// Card types derived from the extended payment type in InitViewParamsInternal. It stays
        /// null when no extended type was passed, and otherwise holds a list that may be empty.
        /// </summary>
        private IList<CreditCardTypes?> _creditCardTypes;
        private bool _excludeChannels;
        private OMS.Utils.ObservableRangeCollection<WarehouseDto> _warehouses;
        private OMS.Utils.ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        /// <summary>
        /// Seed values from the incoming filter. They are held between InitViewParamsInternal and
        /// InitializeInternal, because the lists they select from are only loaded in the second
        /// step.
        /// </summary>
        private OMS.Shared.Common.DateRange.DateRange _initDateRange;
        /// <summary>
        /// Stays null unless the incoming filter held at least one channel customer id.
        /// </summary>
        private IList<long> _initChannelCustomerIds;

        private IList<long> _initWarehoseIds;
        private IList<long> _initCustomerTypeIds;
        private IList<long> _initSalesRepIds;
        /// <summary>
        /// Backing value for SelectAll; it has no setter, so every write is followed by a manual
        /// notification.
        /// </summary>
        private bool _selectAll;
        private bool _onlyConnectedToProforma;
        private OMS.Shared.Common.DateRange.DateRange _orderDate;
        private string _orderNumber;
        private string _paymentTypeNumber;
        private OMS.Shared.Common.Enums.PaymentType? _paymentType;
        private OMS.Models.Shared.Payment.Merchant.Enums.MerchantTransactionStatus? _status;
        private OMS.Models.Shared.Payment.Merchant.Enums.MerchantPaymentType? _charge;
        private OMS.Models.Shared.CashRegister.Report.CloseCashRegisterStatus? _registerStatus;

        private decimal? _amountFrom;
        private decimal? _amountTo;
        private decimal? _totalPaymentFrom;
        private decimal? _totalPaymentTo;
        private OMS.Utils.ObservableRangeCollection<CashRegisterDto> _cashRegisters;
        private CashRegisterDto _selectedCashRegister;
        private OMS.Models.Shared.Payment.Merchant.Enums.PaymentProviderType? _providerType;
        private OMS.Utils.ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private OMS.Utils.ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private decimal _totalPaymentAmount;
        private decimal _totalPaymentsAppliedAmount;
        private decimal _totalPaymentsAppliedOnAccount;
        private decimal _totalRefundsAmount;
        private decimal _totalRefundsAppliedToCredit;
        private decimal _totalRefundsAppliedToAccount;
        private decimal _totalPaymentWithRefunds;
        private decimal _totalTaxAmount;
        private decimal _totalPaymentBeforeTax;
        /// <summary>
        /// ClearFilter resets this field directly, so no change notification is raised for
        /// ApplicationType there.
        /// </summary>
        private OMS.Shared.Common.Enums.ApplicationType? _applicationType;
        private string _paymentNumber;
        /// <summary>
        /// Both channel collections start empty rather than null, because ApplySearchParams calls
        /// ExtractCustomerIds on SelectedChannels without a null check.
        /// </summary>
        private ObservableCollection<ECommerceChannelListItemDto> _channels = new ObservableCollection<ECommerceChannelListItemDto>();
        private ObservableCollection<ECommerceChannelListItemDto> _selectedChannels = new ObservableCollection<ECommerceChannelListItemDto>();
        #endregion

        /// <summary>
        /// Called when row selection changes: SelectAll becomes true only if every loaded row is
        /// Selected, and with no rows loaded All returns true. Command availability is then
        /// re-evaluated.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a new Guid on every call, so the id produced for one opening never equals the id
        /// of another.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

        /// <summary>
        /// Runs before InitializeInternal and acts only when ViewParams carries
        /// "InputFilterParams". It writes backing fields instead of properties, so no change
        /// notifications fire and the SelectedCustomer preset command does not run.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<PaymentByCustomerDetailFilter>("InputFilterParams"))
            {
                var input = ViewParams.Get<PaymentByCustomerDetailFilter>("InputFilterParams");
                var inputCustomer = ViewParams.Get<CustomerShortDto>("InputModel");

                // A range is created when either end is present, so a one-sided range keeps the
                // other end null.
                if (input.DateFrom.HasValue || input.DateTo.HasValue)
                    _initDateRange = new DateRange() { StartDate = input.DateFrom, EndDate = input.DateTo };

                _extendedPaymentType = input.ExtendedPaymentType;
                if (_extendedPaymentType != null)
                {
                    // The mapper is given a one-element list and only its first tuple is read:
                    // Item1 is the payment type and Item2 is an optional card type.
                    var result = ExtendedPaymentTypeMapper.GetPaymentAndCardTypeByExtendedType(new List<ExtendedPaymentType>() { _extendedPaymentType.Value });
                    _paymentType = result[0].Item1;

                    // Whenever an extended type is given, the card-type list is non-null, though
                    // it can stay empty when the mapping yields no card type.
                    _creditCardTypes = new List<CreditCardTypes?>();
                    // Plain credit card means both Visa and MasterCard and ignores Item2; any
                    // other extended type adds its single mapped card type when one exists.
                    if (_extendedPaymentType == ExtendedPaymentType.CreditCard)
                    {
                        _creditCardTypes = new List<CreditCardTypes?>() { CreditCardTypes.Visa, CreditCardTypes.MasterCard };
                    }
                    else if (result[0].Item2 != null)
                        _creditCardTypes.Add(result[0].Item2);
                }
                else
                {
                    // Without an extended type the plain payment type is used and _creditCardTypes
                    // stays untouched.
                    _paymentType = input.PaymentType;
                }

                // Seed ids only; they are matched against loaded customer types in
                // InitializeInternal.
                _initCustomerTypeIds = input.CustomerTypeIds;

                // Written to the field, so the preset command is not triggered by this seed.
                _selectedCustomer = inputCustomer;
                _excludeChannels = input.ExcludeChannels;

                _initWarehoseIds = input.WarehouseIds;
                //Sales Rep:
                _initSalesRepIds = input.SalesRepIds;


                _orderNumber = input.OrderNumber;
                // Written through the property, which raises no notification.
                CustomerIds = input.CustomerIds;
                // An empty list is treated like no list, which leaves _initChannelCustomerIds null
                // and preselects no channel.
                if (input.ChannelCustomerIds != null && input.ChannelCustomerIds.Any())
                {
                    _initChannelCustomerIds = input.ChannelCustomerIds;
                }
            }
        }

        /// <summary>
        /// Order matters here. The child view models initialize first, and sales reps must be
        /// loaded before the SalesReps lookup further down. Each list is loaded before its seed ids
        /// are matched, and the base initialization runs last, after all filter selections are in
        /// place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await ListFilterDateRange.Initialize();

            await InvoiceQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await InvoiceBulkPaymentQuickViewDetailedPanel.Initialize();

            await InitializeSalesRepsInternal();

            var clasifs = await _customerTypeService.GetAll();

            var clistW = clasifs.ToList();

            // Adds a pseudo entry with Id -1 so "no customer type" can be chosen; its -1 travels
            // into Filter.CustomerTypeIds like any real id.
            clistW.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });

            CustomerTypes = new OMS.Utils.ObservableRangeCollection<CustomerTypeDto>(clistW);

            // Skip 0 with Take int.MaxValue requests every channel in one call.
            var list = await _eCommerceChannelService.Search(new SearchFilterModel { Skip = 0, Take = int.MaxValue });
            Channels = new ObservableCollection<ECommerceChannelListItemDto>(list.ToList());

            if (_initChannelCustomerIds?.Count > 0)
            {
                // Channels are matched by their CustomerId, not by channel Id, and channels
                // without a CustomerId are never preselected. The result goes to the backing
                // field, so no SelectedChannels notification is raised.
                var range = Channels.Where(s => s.CustomerId.HasValue).Where(s => _initChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);
                _selectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(range);
            }

            if (_initDateRange != null)
            {
                // Applied after ListFilterDateRange.Initialize() has run, replacing whatever range
                // it holds at that point.
                ListFilterDateRange.DateRange = _initDateRange;
            }

            var warehouseList = await _warehouseService.GetAll();
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouseList);

            if (_initWarehoseIds?.Count > 0)
            {
                // Keeps the loaded warehouses whose Id equals one of the seeded ids.
                var whList = Warehouses.WhereInBy(_initWarehoseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(whList);
            }

            // Sales Rep:
            if (CanChangeSalesRep)
            {
                // Seeded sales reps are applied only when the user may change the sales rep;
                // otherwise they are not used here.
                if (_initSalesRepIds?.Count > 0)
                {
                    var salesRepList = SalesReps.WhereInBy(_initSalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
                    SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesRepList);
                }
            }

            // Customer Types:
            if (_initCustomerTypeIds?.Any() == true)
            {
                // Matched against clistW, which includes the -1 pseudo entry. For example, seeded
                // ids {3, -1} reselect type 3 and "NO Customer Type".
                var selectedClftn = clistW.Where(x => x.Id.HasValue && _initCustomerTypeIds.Contains(x.Id.Value)).ToList();
                SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedClftn);
            }            

            return await base.InitializeInternal();
        }

        /// <summary>
        /// The projection is lazy: a container resolve happens only when the caller enumerates, and
        /// enumerating twice would create new item view models each time.
        /// </summary>
        protected override IEnumerable<PaymentsByCustomerDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<PaymentByCustomerDetailListItemDto> items)
        {
            return items.Select(x =>
            {
                var paymentVm = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByCustomerDetailReportItemViewModel>();

                // Each row keeps a reference to this report.
                paymentVm.ParentViewModel = this;

                paymentVm.Model = x;
                return paymentVm;
            });
        }

        /// <summary>
        /// The base fills its own part of Filter first, and this override then sets every
        /// report-specific field from the current UI state.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            if (Filter.DateFrom != null && Filter.DateTo == null)
            {
                // A start without an end is closed at the last second of that day. For example, a
                // start of day D at 14:30 yields an end of day D at 23:59:59.
                Filter.DateTo = Filter.DateFrom.Value.Date.AddDays(1).AddSeconds(-1);
            }
            Filter.OrderDateFrom = OrderDate?.StartDate;
            Filter.OrderDateTo = OrderDate?.EndDate;
            Filter.PaymentNumber = PaymentNumber;
            Filter.OrderNumber = OrderNumber;
            Filter.PaymentTypeNumber = PaymentTypeNumber;

            Filter.PaymentType = PaymentType;
            Filter.Status = Status;
            Filter.ProviderType = ProviderType;
            Filter.Charge = Charge;

            Filter.AmountFrom = AmountFrom;
            Filter.AmountTo = AmountTo;
            Filter.TotalPaymentFrom = TotalPaymentFrom;
            Filter.TotalPaymentTo = TotalPaymentTo;

            Filter.RegisterStatus = RegisterStatus;
            Filter.CashRegisterId = SelectedCashRegister?.Id;
            
            // Entries with a null Id are skipped. If the selection itself is null, the whole chain
            // yields null rather than an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.OnlyConnectedToProforma = OnlyConnectedToProforma;
            // Sends the customer ids of the selected channels, which relies on SelectedChannels
            // never being null.
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;
            // Both values come only from the incoming parameters, since no view property exposes
            // them.
            Filter.ExtendedPaymentType = _extendedPaymentType;
            Filter.CreditCardTypes = _creditCardTypes;
            Filter.CustomerIds = CustomerIds;
            // Uses the sales rep selection held by the base class and applies the same null-Id and
            // null-collection rules as the warehouses.
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ApplicationType = ApplicationType;
        }

        /// <summary>
        /// Resets each filter through its property so the view updates. Setting SelectedCustomer to
        /// null also starts the preset command. The base clear runs after these resets, and the
        /// reload comes last.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedCustomer = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            OnlyConnectedToProforma = false;
            OrderNumber = null;
            PaymentTypeNumber = null;
            PaymentType = null;
            PaymentNumber = null;
            Status = null;
            ProviderType = null;
            Charge = null;
            AmountFrom = null;
            AmountTo = null;
            TotalPaymentFrom = null;
            TotalPaymentTo = null;
            RegisterStatus = null;
            SelectedCashRegister = null;
            OrderDate = new DateRange();
            _extendedPaymentType = null;
            _creditCardTypes = null;
            // Resetting the field bypasses the ApplicationType notification.
            _applicationType = null;
            ListFilterDateRange?.Clear();
            SelectedChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            ExcludeChannels = false;
            // SelectAll has no setter, so the field is reset and the change is announced by name.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            await base.ClearFilter();

            // If the cleared date range no longer allows a search, RefreshDataInternal falls back
            // to the current year.
            await RefreshData();
        }

        /// <summary>
        /// Makes its own server call with the same Filter, so the footer shows totals for every
        /// matching payment, not just the rows loaded in the grid.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totalResult = await _reportService.LoadPaymentByCustomerDetailReportTotalAsync(Filter);
            TotalPaymentAmount = totalResult.TotalPaymentAmount;
            TotalPaymentsAppliedAmount = totalResult.TotalPaymentsAppliedAmount;
            TotalPaymentsAppliedOnAccount = totalResult.TotalPaymentsAppliedOnAccount;
            TotalRefundsAmount = totalResult.TotalRefundsAmount;
            TotalRefundsAppliedToCredit = totalResult.TotalRefundsAppliedToCredit;
            TotalRefundsAppliedToAccount = totalResult.TotalRefundsAppliedToAccount;
            TotalPaymentWithRefunds = totalResult.TotalPaymentWithRefunds;
            TotalTaxAmount = totalResult.TotalTaxAmount;
            TotalPaymentBeforeTax = totalResult.TotalPaymentBeforeTax;
        }

        /// <summary>
        /// Builds the column list in display order. Each column is resolved fresh from the
        /// container, mapped with its caption, the flag true and an optional visibility function,
        /// then passed to ColumnSelector.Init with the "PaymentsByCustomerDetailReportColumns" key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columnPickerItems = new List<ColumnSelectorItemViewModel>();

            void AddColumn(string name, Func<bool> isVisible = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, isVisible);
                columnPickerItems.Add(column);
            }

            AddColumn("Payment Date");
            AddColumn("Payment Number");
            AddColumn("Amount Applied");
            AddColumn("Total Payment Amount");
            AddColumn("Payment Without Tax");
            AddColumn("Tax");
            AddColumn("Order #");
            AddColumn("Order Date");
            // The two proforma columns show only when OnlyConnectedToProforma is set, and Order
            // Amount only when it is not, so exactly one of these two groups is visible.
            AddColumn("Proforma Amount", () => OnlyConnectedToProforma);
            AddColumn("Proforma Payment", () => OnlyConnectedToProforma);
            AddColumn("Order Amount", () => !OnlyConnectedToProforma);
            AddColumn("Customer");
            AddColumn("Sales Rep");
            AddColumn("Payment Type");
            AddColumn("Card Type");
            AddColumn("Card Payment Number");
            AddColumn("Name of Card");
            AddColumn("Authorization #");
            AddColumn("Status");
            AddColumn("Merchant");
            AddColumn("Created From");
            AddColumn("Charge");
            AddColumn("User Register");
            AddColumn("Register Status");
            AddColumn("Store");

            return await ColumnSelector.Init(columnPickerItems, "PaymentsByCustomerDetailReportColumns", true);
        }

        /// <summary>
        /// Base teardown runs first, then the column selector and the three quick-view panels are
        /// destroyed. The panels are set to null afterwards, so OpenInvoice must not run after this
        /// point.
        /// </summary>
        protected override void DestroyInternal()
        {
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

            if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
            {
                InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
                InvoiceBulkPaymentQuickViewDetailedPanel = null;
            }
        }

        /// <summary>
        /// When the date-range child rejects the current range, this year's range is forced in
        /// before the base refresh, so a refresh always searches with some range.
        /// </summary>
        protected override async Task RefreshDataInternal(bool extertalRefresh = false)
        {
            if (!CanSearch())
                ListFilterDateRange.DateRange = OMS.Shared.Common.DateRange.DateRangePresetHelper.GetDateRangeByPreset(OMS.Shared.Common.DateRange.DateRangePreset.ThisYear);
            await base.RefreshDataInternal(extertalRefresh);
        }

        #region Load Data
        /// <summary>
        /// Skip 0 starts a new Customers collection and any later page is appended. A later page
        /// therefore needs an earlier Skip 0 call to have created the collection. The result is
        /// true only if this page returned customers.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var list = await _customerService.SearchCustomersByName(filter);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(list);
            }
            else
            {
                Customers.AddRange(list);
            }

            return list.Any();
        }

        /// <summary>
        /// Same paging rule as SearchCustomersByName, applied to CashRegisters.
        /// </summary>
        private async Task<bool> SearchCashRegisters(SearchFilterModel filter)
        {
            var list = await _cashRegisterService.Search(filter);

            if (filter.Skip == 0)
            {
                CashRegisters = new ObservableRangeCollection<CashRegisterDto>(list);
            }
            else
            {
                CashRegisters.AddRange(list);
            }

            return list.Any();
        }

        #endregion

        /// <summary>
        /// A missing date-range child counts as not searchable.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Nothing happens if the dialog is cancelled. The workbook is built on the server from
        /// Filter as it stands, since this method does not call ApplySearchParams. FileMode.Create
        /// replaces any existing file at the chosen path.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            var fileDialog = new SaveFileDialog()
            {
                AddExtension = true,
                CheckPathExists = true,
                FileName = "Payments_by_Customer_Detail_Report",
                Filter = "Excel files (.xlsx)|*.xlsx"
            };

            if (fileDialog.ShowDialog() == true)
            {
                IsBusy = true;
                // The server stream and the file are both disposed asynchronously when the method
                // leaves this block.
                await using var stream = await _reportService.BuildPaymentByCustomerDetailReportExcelReportAsync(Filter);
                await using var file = File.Open(fileDialog.FileName, FileMode.Create, FileAccess.Write);

                await stream.CopyToAsync(file);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Opens the selected row's own payment document through the transaction navigation
        /// helper; rows without an id open nothing.
        /// </summary>
        private void OpenTransaction(PaymentsByCustomerDetailReportItemViewModel item)
        {
            if (item?.Id == null)
                return;

            // The row's model type chooses which kind of document is opened; the returned task is
            // discarded rather than awaited.
            _ = _transactionNavigationHelper.OpenTransaction(item.Model.Type, item.Id);
        }

        /// <summary>
        /// Routes a linked document by its type. An invoice, sales slip or payment shows its own
        /// quick-view panel and hides the other two. A proforma invoice stores its id in
        /// ViewParams["Id"] and navigates to it without touching the panels. Any other type, like
        /// null, does nothing.
        /// </summary>
        private void OpenInvoice(INameModel obj)
        {
            if (obj == null)
                return;

            if (obj.BusinessObjectType == BusinessObjectType.Invoice)
            {
                InvoiceQuickViewDetailedPanel.Show(obj.Id);
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }


            if (obj.BusinessObjectType == BusinessObjectType.SalesSlip)
            {
                CustomerCreditQuickViewDetailedPanel.Show(obj.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
            }

            if (obj.BusinessObjectType == BusinessObjectType.ProformaInvoice)
            {
                // Writes into this report's own ViewParams before navigating.
                ViewParams["Id"] = obj.Id;
                //Navigating with ObjectId
                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ProformaInvoice, obj.Id);
            }
            if (obj.BusinessObjectType == BusinessObjectType.Payment)
            {
                InvoiceBulkPaymentQuickViewDetailedPanel.Show(obj.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
            }
        }

        /// <summary>
        /// Needs a selected row, because SelectedModel is dereferenced without a null check. It
        /// acts only for Payment rows with an id. The server is updated first, and then every
        /// loaded row with the same Id and type is marked, so duplicates of that payment in the
        /// grid stay consistent.
        /// </summary>
        private async Task MarkAsReceivedAsync()
        {
            if (SelectedModel.Id.HasValue && SelectedModel.Model.Type == BusinessObjectType.Payment)
            {
                await _paymentService.MarkAsReceived(SelectedModel.Id.Value);
                foreach (var pay in Items.Where(x => x.Id == SelectedModel.Id && x.Model.Type == SelectedModel.Model.Type))
                {
                    pay.SetReceived();
                }
            }
        }
        
        /// <summary>
        /// Same rules and order as MarkAsReceivedAsync, but it clears the received state on the
        /// server and on the matching rows.
        /// </summary>
        private async Task MarkAsNotReceivedAsync()
        {
            if (SelectedModel.Id.HasValue && SelectedModel.Model.Type == BusinessObjectType.Payment)
            {
                await _paymentService.MarkAsNotReceived(SelectedModel.Id.Value);
                foreach (var pay in Items.Where(x => x.Id == SelectedModel.Id && x.Model.Type == SelectedModel.Model.Type))
                {
                    pay.SetNotReceived();
                }
            }   
        }        
    }
}
