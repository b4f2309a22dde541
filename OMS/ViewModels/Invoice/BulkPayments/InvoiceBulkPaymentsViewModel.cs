/*
 * Drives a bulk customer-payment screen: a selectable list of OrderForPaymentDto rows, filtered by
 * OrderForPaymentFilter and shown through InvoiceBulkPaymentsItemViewModel items, alongside one
 * payment panel that captures the payment. The constructor hands the list plumbing to the base
 * class, stores the remaining services and attaches the payment, quick-view, deposit, attachment
 * and column panels. Its two callbacks on the payment view model let the screen react to total
 * changes and to approved charges. Each command property is obtained from a base helper given the
 * property expression, an execute delegate and, where present, a can-execute delegate. Filter and
 * sync properties store their values through SetProperty for binding.
 */
using MireDex.Client.Commands;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Documents;
using DevExpress.XtraReports.UI;
using MireDex.Client.Utils;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Invoice;
using OMS.Models.Shared.Filter.Payments;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Invoice;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Deposit.QuickView;
using OMS.ViewModels.Invoice.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Managers;
using OMS.ViewModels.Managers.CashRegister;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.Invoice.BulkPayments
{
	public partial class InvoiceBulkPaymentsViewModel : SelectableListViewModel<OrderForPaymentDto, OrderForPaymentFilter, InvoiceBulkPaymentsItemViewModel>, ICustomerPaymentBasedViewModel,
		IPaymentBasedViewModel, IBulkPaymentBasedViewModel, IInvoiceListViewModel, ISelectableParentViewModel, ISyncEntityViewModel, IIdModel, IEditableWriteOffViewModel, IHandleEscOrder
	{
		private readonly NavigationExplorer _navigationExplorer;
		private readonly CustomerService _customerService;

		/// <summary>
		/// Holds the same PaymentService instance that the constructor also passes to the base list
		/// view model as its service.
		/// </summary>
		private readonly PaymentService _paymentService;
		private readonly CashRegisterManager _cashRegisterManager;
		private readonly MessageDialog _messageDialog;
		private readonly PaymentsPrintService _paymentsPrintService;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly SyncEntityManager _syncEntityManager;
		private readonly CompanySettingsProvider _companySettingsProvider;

		private readonly InvoicePrintService _invoicePrintService;
		private readonly IExcelHelper _excelHelper;
		private readonly ChartOfAccountService _chartOfAccountService;
		private readonly SaleOrderService _saleOrderService;
		private readonly WarehouseService _warehouseService;
		private readonly ISendNotificationManager _sendNotificationManager;
		private readonly SecurityManager _securityManager;
		private readonly CommandExecutionManager _commandExecutionManager;

		private CustomerShortDto _selectedCustomer;
		private ObservableRangeCollection<CustomerShortDto> _customers;
		private ObservableRangeCollection<ChartOfAccountShortInfoDto> _accounts;
		private ObservableRangeCollection<WarehouseDto> _warehouses;
		/// <summary>
		/// Ids kept as a plain list alongside the selectable items collection.
		/// </summary>
		private List<long> _firstlySelectedItemIds;

		/// <summary>
		/// Public string constants, so other code can use these keys without an instance of this
		/// view model.
		/// </summary>
		public const string PaymentSourceSaleOrderKey = "PaymentSourceSaleOrder";
		public const string PaymentWarehouseKey = "PaymentWarehouse";

		private long? _initCustomerId;
		private NameDto _initSourceSaleOrder;
		private WarehouseDto _initWarehouse;
		private bool? _selectAllOnInit;
		private bool _loadAllFirstlyOnInit;
		private bool _loadAll;
		private bool _canAddPayment;
		private bool _canUpdatePayment;
		private bool _showPaymentsPanel;
		private decimal _total;
		private TransactionPanelViewModel _transactionPanel;
		private DateRange _invoiceDateRange;
		private DateRange _salesOrderDateRange;
		private string _salesOrderNumber;
		private string _number;
		private bool _shippedOnly;
		private bool _excludeDraftSaleOrdersDefaultValue;
		private bool _excludeDraftSaleOrders;
		private bool _movingToEdit;
		private bool _isEdit;
		private bool _canWriteOffPayment;
		private CustomerShortDto _savedCustomer;
		private EntitySyncStatus _syncStatus;
		private DateTime? _lastSyncDate;
		private long? _warehouseId;
		private string _customerPoNumber;
		private int? _agingFrom;
		private int? _agingTo;
		private NameDto _saleOrder;
		private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
		private ObservableRangeCollection<NameDto> _saleOrders;
		private ChartOfAccountShortInfoDto _chartOfAccount;
		private string _paymentNumber;
		private bool _onlyWithSuggested;
		private bool _received;
		
		/// <summary>
		/// Only viewParams, service, navigationManager and messenger go to the base constructor;
		/// every other argument is stored in a field or panel property here.
		/// </summary>
		public InvoiceBulkPaymentsViewModel(
			NavigationManager navigationManager,
			PaymentService service,
			CustomerService customerService,
			CashRegisterManager cashRegisterManager,
			MessageDialog messageDialog,
			PaymentPanelWithOverpaidViewModel paymentPanel,
			ViewParams viewParams,
			NavigationExplorer navigationExplorer,
			Messenger messenger,
			PaymentsPrintService paymentsPrintService,
			AttachFilesListViewModel attachFilesPanelViewModel,
			ITransactionNavigationHelper transactionNavigationHelper,
			SyncEntityManager syncEntityManager,
			CompanySettingsProvider companySettingsProvider,
			InvoicePrintService invoicePrintService,
			IExcelHelper excelHelper,
			SaleOrderService saleOrderService,
			TransactionPanelViewModel transactionPanelViewModel,
			InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
			SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
			ColumnSelectorViewModel columnSelector,
			ChartOfAccountService chartOfAccountService,
			CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
			WarehouseService warehouseService,
			ISendNotificationManager sendNotificationManager,
			DepositEditViewPanelViewModel depositEditViewPanelViewModel,
			InvoiceBulkPaymentDetailedPanelViewModel invoiceBulkPaymentDetailedPanelViewModel,
			SecurityManager securityManager,
			CommandExecutionManager commandExecutionManager) : base(viewParams, service, navigationManager, messenger)
		{
			_customerService= customerService;
			_paymentService = service;
			_cashRegisterManager = cashRegisterManager;
			_messageDialog = messageDialog;
			_navigationExplorer = navigationExplorer;
			_paymentsPrintService = paymentsPrintService;
			_transactionNavigationHelper = transactionNavigationHelper;
			_securityManager = securityManager;
			_commandExecutionManager = commandExecutionManager;
			// Panel view models are injected rather than created, so each one shares the lifetime
			// of the instance supplied by the container.
			TransactionPanel = transactionPanelViewModel;
			InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
			SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
			DepositEditViewPanel = depositEditViewPanelViewModel;
			CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
			_warehouseService = warehouseService;
			_sendNotificationManager = sendNotificationManager;

			// PaymentPanel must be assigned before the lines below, because they dereference it
			// and its PaymentViewModel.
			PaymentPanel = paymentPanel;
			// Sets the panel up for a customer payment whose parent is this view model, so the
			// panel can read the interfaces this class implements.
			PaymentPanel.UserType = UserType.Customer;
			PaymentPanel.ParentViewModel = this;
			PaymentPanel.PaymentViewModel.PaymentType = BusinessObjectType.Payment;
			// Callbacks are added to TotalChanged and ChargePaymentApproved in the constructor and
			// nothing here removes them, so they stay attached while the panel instance lives.
			PaymentPanel.PaymentViewModel.TotalChanged.Add(OnPaymentTotalChanged);
			PaymentPanel.PaymentViewModel.ChargePaymentApproved.Add(OnChargePaymentApproved);

			// Turns on customer validation in the credit payments part of the payment view model.
			PaymentPanel.PaymentViewModel.CreditPaymentsViewModel.CanValidateCustomer = true;
			
			AttachFilesPanelViewModel = attachFilesPanelViewModel;
			_syncEntityManager = syncEntityManager;
			_companySettingsProvider = companySettingsProvider;
			_invoicePrintService = invoicePrintService;
			_excelHelper = excelHelper;
			_saleOrderService = saleOrderService;
			ColumnSelector = columnSelector;
			_chartOfAccountService = chartOfAccountService;
			InvoiceBulkPaymentDetailedPanelViewModel = invoiceBulkPaymentDetailedPanelViewModel;
		}

		/// <summary>
		/// SavePaymentCommand, UpdatePaymentCommand and QuickSaveOrderCommand all use
		/// CanSavePayment, so the three are enabled or disabled by the same rule.
		/// </summary>
		public SimpleAsyncDelegateCommand SavePaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => SavePaymentCommand, SavePayment, CanSavePayment);
			}
		}

		public SimpleAsyncDelegateCommand UpdatePaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => UpdatePaymentCommand, UpdatePayment, CanSavePayment);
			}
		}
		
		/// <summary>
		/// Cancel, edit, charge and refund commands pass no can-execute delegate, so no rule is
		/// supplied here to disable them.
		/// </summary>
		public SimpleAsyncDelegateCommand CancelPaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => CancelPaymentCommand, CancelPayment);
			}
		}

		public SimpleAsyncDelegateCommand EditPaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => EditPaymentCommand, EditPayment);
			}
		}

		public SimpleAsyncDelegateCommand ChargePaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => ChargePaymentCommand, ChargePayment);
			}
		}

		public SimpleAsyncDelegateCommand RefundCommand
		{
			get
			{
				return GetAsyncCommand(() => RefundCommand, Refund);
			}
		}

		/// <summary>
		/// The BaseChildControl parameter that the binding supplies is passed straight through to
		/// DeletePayment.
		/// </summary>
		public AsyncDelegateCommand<BaseChildControl> DeletePaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => DeletePaymentCommand, (BaseChildControl baseChildControl) => DeletePayment(baseChildControl));
			}
		}

		/// <summary>
		/// PrintReportCommand, QuickPrintReportCommand, SaveReportCommand and
		/// QuickSaveReportCommand share CanPrint and take a BaseChildControl parameter; the first
		/// and third differ from their quick variants only in the method they call.
		/// </summary>
		public DelegateCommand PrintReportCommand
		{
			get
			{
				return GetCommand<DelegateCommand, BaseChildControl>(() => PrintReportCommand, PrintReport, CanPrint);
			}
		}

		public DelegateCommand QuickPrintReportCommand
		{
			get
			{
				return GetCommand<DelegateCommand, BaseChildControl>(() => QuickPrintReportCommand, QuickPrintReport, CanPrint);
			}
		}

		public DelegateCommand SaveReportCommand
		{
			get
			{
				return GetCommand<DelegateCommand, BaseChildControl>(() => SaveReportCommand, SaveReport, CanPrint);
			}
		}
		
		public DelegateCommand QuickSaveReportCommand
		{
			get
			{
				return GetCommand<DelegateCommand, BaseChildControl>(() => QuickSaveReportCommand, QuickSaveReport, CanPrint);
			}
		}

		public SimpleAsyncDelegateCommand QuickSaveOrderCommand
		{
			get
			{
				return GetAsyncCommand(() => QuickSaveOrderCommand, QuickSave, CanSavePayment);
			}
		}

		public DelegateCommand AttachFilesCommand
		{
			get
			{
				return GetCommand(() => AttachFilesCommand, AttachFiles);
			}
		}

		/// <summary>
		/// Typed with an object parameter, so any command parameter from the view is accepted and
		/// passed to ShowJournalDetailedPanel.
		/// </summary>
		public DelegateCommand ShowJournalDetailedPanelCommand
		{
			get
			{
				return GetCommand<DelegateCommand, object>(() => ShowJournalDetailedPanelCommand, ShowJournalDetailedPanel);
			}
		}

		/// <summary>
		/// Search commands take a SearchFilterModel from the lookup control and forward it
		/// unchanged to the matching search method.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand
		{
			get
			{
				return GetAsyncCommand(() => SearchChartOfAccountsCommand,
					(SearchFilterModel filter) => SearchChartOfAccounts(filter));
			}
		}

		/// <summary>
		/// Async counterpart to the print commands, gated by the same CanPrint check.
		/// </summary>
		public AsyncDelegateCommand<BaseChildControl> EmailReportCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => EmailReportCommand, EmailReport, CanPrint);
			}
		}

		/// <summary>
		/// GeneratePaymentLinkCommand can execute only while SelectedCustomer is not null;
		/// UploadPaymentCommand and SelectAllInvoicesCommand use the same check.
		/// </summary>
		public SimpleAsyncDelegateCommand GeneratePaymentLinkCommand
		{
			get
			{
				return GetAsyncCommand(() => GeneratePaymentLinkCommand, GeneratePaymentLink,
					() => SelectedCustomer != null);
			}
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
		{
			get
			{
				return GetAsyncCommand(() => SearchCustomersByNameCommand,
					(SearchFilterModel filter) => SearchCustomersByName(filter));
			}
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchSaleOrdersByNameCommand
		{
			get
			{
				return GetAsyncCommand(() => SearchSaleOrdersByNameCommand,
					(SearchFilterModel filter) => SearchSaleOrdersByName(filter));
			}
		}
		
		public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand
		{
			get
			{
				return GetAsyncCommand(() => SearchAccountByNameCommand,
					(SearchFilterModel filter) => SearchAccountByName(filter));
			}
		}

		/// <summary>
		/// The command name says ByName, but it forwards to SearchWarehouses.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
		{
			get
			{
				return GetAsyncCommand(() => SearchWarehouseByNameCommand,
					(SearchFilterModel filter) => SearchWarehouses(filter));
			}
		}

		public DelegateCommand ShowCustomerQuickViewCommand
		{
			get
			{
				return GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);
			}
		}
		
		/// <summary>
		/// OpenCustomerTransactionsCommand is the only parameterless navigation command here that
		/// has its own can-execute method.
		/// </summary>
		public DelegateCommand OpenCustomerTransactionsCommand
		{
			get
			{
				return GetCommand(() => OpenCustomerTransactionsCommand, OpenCustomerTransactions, CanOpenCustomerTransactions);
			}
		}

		public DelegateCommand OpenCommand
		{
			get
			{
				return GetCommand(() => OpenCommand, OpenSelectedItem);
			}
		}

		public DelegateCommand ShowInvoiceQuickViewCommand
		{
			get
			{
				return GetCommand(() => ShowInvoiceQuickViewCommand, ShowInvoiceQuickView);
			}
		}

		/// <summary>
		/// Takes an INameModel parameter, so the view binds the clicked sale order reference and it
		/// is passed on to ShowSaleOrderQuickView.
		/// </summary>
		public DelegateCommand ShowSaleOrderQuickViewCommand
		{
			get
			{
				return GetCommand(() => ShowSaleOrderQuickViewCommand, (INameModel saleOrder) => ShowSaleOrderQuickView(saleOrder));
			}
		}

		public SimpleAsyncDelegateCommand UploadPaymentCommand
		{
			get
			{
				return GetAsyncCommand(() => UploadPaymentCommand, UploadPayments, () => SelectedCustomer != null);
			}
		}

		public SimpleAsyncDelegateCommand SelectAllInvoicesCommand
		{
			get
			{
				return GetAsyncCommand(() => SelectAllInvoicesCommand, SelectAllInvoices, () => SelectedCustomer != null);
			}
		}

		public SimpleAsyncDelegateCommand SavePaymentWarehouseCommand
		{
			get
			{
				// CanExecute reads the CanSaveWarehouse property each time it is evaluated.
				return GetAsyncCommand(() => SavePaymentWarehouseCommand, SavePaymentWarehouse, () => CanSaveWarehouse);
			}
		}
		#region Panels

		public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
		public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }
		public DepositEditViewPanelViewModel DepositEditViewPanel { get; set; }
		public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

		public AttachFilesListViewModel AttachFilesPanelViewModel { get; set; }
		public InvoiceBulkPaymentDetailedPanelViewModel InvoiceBulkPaymentDetailedPanelViewModel { get; set; }

		#endregion

		#region ICustomerPaymentBasedViewModel

		/// <summary>
		/// True for a payment not yet saved (no PaymentId), while editing, or while
		/// SimulatePaymentEdit is set. Example: PaymentId 42, IsEdit false and SimulatePaymentEdit
		/// false give false, so the saved payment is read-only. The value is computed on each read
		/// and has no setter or notification of its own.
		/// </summary>
		public bool CanEditPayment { get {return !PaymentId.HasValue || IsEdit || SimulatePaymentEdit; } }
		public bool IsJournalEntry { get; set; }
		public bool CanShowMerchantPayment { get; set; }
		public bool CanRefund { get; set; }
		public bool IsDeposited { get; set; }
		public NameDto Deposit { get; set; }

		public decimal? SavedRefundAmount { get; set; }

		public MerchantTransactionStatus MerchantTransactionStatus { get; set; }
		public decimal? MerchantTransactionAmount { get; set; }

		public IPaymentPanelViewModel PaymentPanel { get; set; }
		/// <summary>
		/// Defaults to true, so deletion is allowed unless something sets it to false.
		/// </summary>
		public bool CanDeletePayment { get; set; } = true;
		
		#endregion

		#region IPaymentBasedViewModel
		/// <summary>
		/// Alias for PaymentId in both directions; setting Id writes PaymentId, and reading Id
		/// returns it.
		/// </summary>
		public long? Id
		{
			get { return PaymentId; }
			set { PaymentId = value; }
		}

		/// <summary>
		/// Read-only override that returns the _selectAll field; this property defines no setter.
		/// </summary>
		public override bool SelectAll
		{
			get { return _selectAll; }
		}
		
		/// <summary>
		/// Fixed at BusinessObjectType.Payment, the same value the constructor gives
		/// PaymentPanel.PaymentViewModel.PaymentType.
		/// </summary>
		public BusinessObjectType BusinessObjectType
		{
			get { return BusinessObjectType.Payment; }
		}

		/// <summary>
		/// Sync state values are stored through SetProperty so bound views can follow them.
		/// </summary>
		public EntitySyncStatus SyncStatus
		{
			get { return _syncStatus; }
			set => SetProperty(() => SyncStatus, ref _syncStatus, value);
		}

		public DateTime? LastSyncDate
		{
			get { return _lastSyncDate; }
			set => SetProperty(() => LastSyncDate, ref _lastSyncDate, value);
		}

		#endregion

		#region IBulkPaymentBasedViewModel

		/// <summary>
		/// Plain auto-property with no change notification; CanEditPayment reads it at the moment
		/// it is evaluated.
		/// </summary>
		public bool SimulatePaymentEdit { get; set; }

		public string PaymentNumber
		{
			get { return _paymentNumber; }
			set => SetProperty(() => PaymentNumber, ref _paymentNumber, value);
		}

		public bool Received
		{
			get { return _received; }
			set => SetProperty(() => Received, ref _received, value);
		}

		#endregion

		#region IEditableWriteOffViewModel

		/// <summary>
		/// True for a saved payment that is being viewed rather than edited, or whenever the
		/// payment view model has WriteOffPayment set. The null-conditional chain makes the second
		/// part false when the panel or its view model is null. Example: PaymentId 5 with IsEdit
		/// true and WriteOffPayment false gives false; PaymentId null with WriteOffPayment true
		/// gives true.
		/// </summary>
		public bool ShowWriteOffColumn
		{
			get
			{
				return (PaymentId.HasValue && !IsEdit) || PaymentPanel?.PaymentViewModel?.WriteOffPayment == true;
			}
		}
		#endregion

		#region FiltersValues
		/// <summary>
		/// Filter inputs bound from the view; each setter stores its value through SetProperty.
		/// </summary>
		public DateRange InvoiceDateRange
		{
			get { return _invoiceDateRange; }
			set => SetProperty(() => InvoiceDateRange, ref _invoiceDateRange, value);
		}

		public DateRange SalesOrderDateRange
		{
			get { return _salesOrderDateRange; }
			set => SetProperty(() => SalesOrderDateRange, ref _salesOrderDateRange, value);
		}

		public string SalesOrderNumber
		{
			get { return _salesOrderNumber; }
			set => SetProperty(() => SalesOrderNumber, ref _salesOrderNumber, value);
		}

		public string Number
		{
			get { return _number; }
			set => SetProperty(() => Number, ref _number, value);
		}

		public string CustomerPoNumber
		{
			get { return _customerPoNumber; }
			set => SetProperty(() => CustomerPoNumber, ref _customerPoNumber, value);
		}

		/// <summary>
		/// The setters do not compare AgingFrom with AgingTo, so both values are stored exactly as
		/// given.
		/// </summary>
		public int? AgingFrom
		{
			get { return _agingFrom; }
			set => SetProperty(() => AgingFrom, ref _agingFrom, value);
		}

		public int? AgingTo
		{
			get { return _agingTo; }
			set => SetProperty(() => AgingTo, ref _agingTo, value);
		}
		/// <summary>
		/// Boolean filter stored through SetProperty like the other filter values.
		/// </summary>
		public bool ShippedOnly
		{
			get { return _shippedOnly; }
			set => SetProperty(() => ShippedOnly, ref _shippedOnly, value);
		}

		#endregion
	}
}
