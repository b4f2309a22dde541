/*
 * Backs a customer's transaction history list: it collects filter choices (types, sale order
 * statuses, date range, number, amount bounds, tab and include flags), copies them into the shared
 * Filter in ApplySearchParams, and lets the base list class search, map results and refresh
 * counters. After each load it fills in sync statuses and voucher-order flags for the new rows.
 * The five quick-view panels are initialized in InitializeInternal, shown one at a time by
 * ShowQuickView and destroyed in DestroyInternal. Printing, Excel export and statement creation
 * all reuse the current Filter, so they reflect the last applied search.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using MoreLinq.Extensions;
using OMS.Core.Managers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.Customer;
using OMS.Models.Shared.Vouchers;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Invoice.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.View.Core.UserControls.Base;
using OMS.View.Email.Models;
using OMS.View.Email;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.CustomerCredit.DetailedPanels;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.Deposit.QuickView;
using OMS.ViewModels.Managers.Print;
using OMS.ViewModels.Managers;
using OMS.Resources;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.CashRegister;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerTransaction;

/// <summary>
/// List view model for one customer's transactions; CustomerId must be set before searching,
/// because ApplySearchParams turns a null id into 0.
/// </summary>
public class CustomerTransactionListViewModel : ListViewModel<CustomerTransactionModel, CustomerTransactionFilterModel, CustomerTransactionListItemViewModel>
{
    private string _number;
    private long? _customerId;
    private ObservableRangeCollection<SearchCustomerTransactionType> _types;
    private List<SearchCustomerTransactionType> _selectedTypes;
    private ObservableRangeCollection<SaleOrderStatus> _statuses;
    private List<SaleOrderStatus> _selectedStatuses;
    private CustomerTransactionTabs _selectedTab;
    private CustomerTransactionCounters _counters;
    private readonly CustomerService _customerService;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly MessageDialog _messageDialog;
    private readonly DialogHelper _dialogHelper;
    private readonly VoucherService _voucherService;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly InvoiceQuickViewPanelViewModel _invoiceQuickViewDetailedPanel;
    private readonly CustomerCreditQuickViewPanelViewModel _customerCreditQuickViewDetailedPanel;
    private readonly SaleOrderQuickViewPanelViewModel _saleOrderQuickViewDetailedPanel;
    private readonly DepositEditViewPanelViewModel _depositEditViewPanelViewModel;
    private readonly InvoiceBulkPaymentQuickViewDetailedPanelViewModel _invoiceBulkPaymentQuickViewDetailedPanelViewModel;
    private readonly OpenBalancePrintManager _openBalancePrintManager;
    /// <summary>
    /// Held weakly, so this list does not keep the parent customer list alive; the getter returns
    /// null if the parent was never set or has been collected.
    /// </summary>
    private WeakReferenceEx<CustomerListViewModel> _parentViewModel;
    private DateRange _dateRange;
    private decimal? _amountFrom;
    private decimal? _amountTo;
    /// <summary>
    /// Becomes Filter.IncludeProformaInvoices on every tab except the Transactions tab in POS mode,
    /// and is also passed to statement creation.
    /// </summary>
    private bool _includeOpenSo;
    private bool _includeInReviewInvoices;

    /// <summary>
    /// Full status set in display order; it feeds the Statuses choices, the default selection and
    /// SelectedStatusesSummary, whose "All except" text names the first unselected entry in this
    /// order.
    /// </summary>
    private readonly IReadOnlyList<SaleOrderStatus> AllStatuses =
    [
        SaleOrderStatus.NotApprovedSale,
        SaleOrderStatus.ApprovedSale,
        SaleOrderStatus.OpenOrder,
        SaleOrderStatus.CompletedSale,
        SaleOrderStatus.CancelledSale,
        SaleOrderStatus.CancelledOrder,
        SaleOrderStatus.RefundedSale,
        SaleOrderStatus.Estimate,
        SaleOrderStatus.Quote,
        SaleOrderStatus.PastDueEstimate,
    ];

    /// <summary>
    /// A single cast value that equals none of AllStatuses; GetStatusesForSearch sends it when
    /// nothing is selected, so the filter never carries an empty status list.
    /// </summary>
    private readonly IReadOnlyList<SaleOrderStatus> MatchNothing = [(SaleOrderStatus)(-1)];

    public CustomerTransactionListViewModel(
        ViewParams viewParams,
        CustomerService customerService,
        NavigationManager navigationManager,
        Messenger messenger,
        SyncEntityManager syncEntityManager,
        ReportDataSourceService reportDataSourceService,
        MessageDialog messageDialog,
        DialogHelper dialogHelper,
        VoucherService voucherService,
        InvoiceQuickViewPanelViewModel invoiceQuickViewDetailedPanel,
        CustomerCreditQuickViewPanelViewModel customerCreditQuickViewDetailedPanel,
        SaleOrderQuickViewPanelViewModel saleOrderQuickViewDetailedPanel,
        DepositEditViewPanelViewModel depositEditViewPanelViewModel,
        InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager, OpenBalancePrintManager openBalancePrintManager)
        : base(viewParams, customerService, navigationManager, messenger)
    {
        _customerService = customerService;
        _syncEntityManager = syncEntityManager;
        _reportDataSourceService = reportDataSourceService;
        _messageDialog = messageDialog;
        _dialogHelper = dialogHelper;
        _voucherService = voucherService;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _openBalancePrintManager = openBalancePrintManager;
        _invoiceQuickViewDetailedPanel = invoiceQuickViewDetailedPanel;
        _customerCreditQuickViewDetailedPanel = customerCreditQuickViewDetailedPanel;
        _saleOrderQuickViewDetailedPanel = saleOrderQuickViewDetailedPanel;
        _depositEditViewPanelViewModel = depositEditViewPanelViewModel;
        _invoiceBulkPaymentQuickViewDetailedPanelViewModel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
    }

    #region Commands

    /// <summary>
    /// The command parameter is the business object type passed through to the bulk statement
    /// panel.
    /// </summary>
    public DelegateCommand ShowCreateStatementCommand => GetCommand<DelegateCommand, BusinessObjectType>(
        () => ShowCreateStatementCommand, ShowCreateStatement);

    public DelegateCommand AttachFilesCommand => GetCommand(() => AttachFilesCommand,
        AttachFiles);

    /// <summary>
    /// Takes the hosting child control as its parameter and hands it to the open balance print
    /// manager.
    /// </summary>
    public DelegateCommand PrintCustomerBalanceCommand => GetCommand<DelegateCommand, BaseChildControl>(
        () => PrintCustomerBalanceCommand, PrintCustomerBalance);

    #endregion

    /// <summary>
    /// Must be assigned before ShowQuickView runs, because UnVisibleOtherPanel dereferences it
    /// without a null check.
    /// </summary>
    public CustomerListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerListViewModel>(value);
    }

    #region Commands

    public DelegateCommand ShowMemoPopupCommand => GetCommand<DelegateCommand, string>(
        () => ShowMemoPopupCommand, ShowMemoPopup);

    /// <summary>
    /// Enabled only while the list holds at least one item, per CanExportToExcel.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(() => ExportToExcelCommand,
        ExportToExcel, CanExportToExcel);

    #endregion

    #region DetailedPanel

    /// <summary>
    /// These panel properties stay null until InitializeInternal has initialized the injected
    /// panels, and DestroyInternal sets them back to null.
    /// </summary>
    public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

    public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

    public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

    public DepositEditViewPanelViewModel DepositEditViewPanel { get; set; }

    public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }
    #endregion

    /// <summary>
    /// Before initialization a tab change only stores the value; afterwards it also refreshes
    /// IsSaleOrder and starts a new search without awaiting it.
    /// </summary>
    public CustomerTransactionTabs SelectedTab { get => _selectedTab; set { if (SetProperty(() => SelectedTab, ref _selectedTab, value) && IsInitialized) { RaisePropertyChanged(() => IsSaleOrder); Search().Forget(); } } }
    public ObservableRangeCollection<SearchCustomerTransactionType> Types { get => _types; private set => _types = value; }
    public List<SearchCustomerTransactionType> SelectedTypes { get => _selectedTypes; set => SetProperty(() => SelectedTypes, ref _selectedTypes, value); }

    public ObservableRangeCollection<SaleOrderStatus> Statuses { get => _statuses; private set => _statuses = value; }
    public List<SaleOrderStatus> SelectedStatuses { get => _selectedStatuses; set => SetProperty(() => SelectedStatuses, ref _selectedStatuses, value); }

    /// <summary>
    /// Computed from SelectedStatuses against the ten AllStatuses; for example the default nine
    /// (all but PastDueEstimate) gives "All except" plus that status's description, two selected
    /// gives their descriptions joined by commas, and five selected gives "5 of 10 statuses".
    /// </summary>
    public string SelectedStatusesSummary
    {
        get
        {
            var selected = SelectedStatuses;
            // A null or empty selection shows no text rather than a count.
            if (selected == null || selected.Count == 0) return string.Empty;
            var unselected = AllStatuses.Where(x => !selected.Contains(x)).ToList();
            if (unselected.Count == 0) return "All statuses";
            if (unselected.Count == 1) return "All except " + unselected[0].GetEnumDescription();
            // Reached only when two or more statuses are unselected, so a selection of one or two
            // is named individually.
            if (selected.Count <= 2) return string.Join(", ", selected.Select(x => x.GetEnumDescription()));
            return $"{selected.Count} of {AllStatuses.Count} statuses";
        }
    }
    public string Number { get => _number; set => SetProperty(() => Number, ref _number, value); }
    public DateRange DateRange { get => _dateRange; set => SetProperty(() => DateRange, ref _dateRange, value); }
    /// <summary>
    /// AmountFrom, AmountTo and CustomerId are plain fields with no change notification; they take
    /// effect only when ApplySearchParams copies them into the Filter.
    /// </summary>
    public decimal? AmountFrom { get => _amountFrom; set => _amountFrom = value; }
    public decimal? AmountTo { get => _amountTo; set => _amountTo = value; }
    public long? CustomerId { get => _customerId; set => _customerId = value; }
    public bool IsPos { get; set; }
    public bool IncludeOpenSo { get => _includeOpenSo; private set => _includeOpenSo = value; }
    public bool IncludeInReviewInvoices { get => _includeInReviewInvoices; private set => _includeInReviewInvoices = value; }
    public CustomerTransactionCounters Counters { get => _counters; private set => _counters = value; }
    /// <summary>
    /// True for both the SaleOrders and Credits tabs.
    /// </summary>
    public bool IsSaleOrder => SelectedTab is CustomerTransactionTabs.SaleOrders or CustomerTransactionTabs.Credits;

    public override string NoItemsMessage => Resources.Dictionary.l_nothingFound;

    #region Basic

    /// <summary>
    /// Resets the filter fields directly and raises the change of every property once. It does not
    /// reload. ClearFilter calls RefreshData
    /// afterwards.
    /// </summary>
    public void ClearFilterInternal()
    {
        // Types reset to all nine search types and statuses to every status except
        // PastDueEstimate, matching the state InitializeInternal sets up.
        _selectedTypes = GetAllTypes();
        _selectedStatuses = GetDefaultStatuses();
        _dateRange = null;
        _number = null;
        _includeOpenSo = false;
        _amountFrom = null;
        _amountTo = null;
        _includeInReviewInvoices = false;

        // Writing the backing fields and raising one batch of changes avoids a notification for
        // each property.
        RaisePropertiesChanged();
    }

    /// <summary>
    /// Only stores the two flags and raises their changes; the next search or statement creation
    /// picks them up.
    /// </summary>
    public void SetIncludeInReviewInvoiceAndOpenSaleOrders(bool includeInReviewInvoices, bool includeOpenSaleOrders)
    {
        _includeInReviewInvoices = includeInReviewInvoices;
        _includeOpenSo = includeOpenSaleOrders;
        RaisePropertyChanged(nameof(IncludeInReviewInvoices));
        RaisePropertyChanged(nameof(IncludeOpenSo));
    }

    /// <summary>
    /// A null id does nothing; otherwise the panel for the given type opens and every other panel,
    /// including the parent's customer quick view, is hidden, so at most one detail panel stays
    /// visible.
    /// </summary>
    public void ShowQuickView(BusinessObjectType type, long? id)
    {
        if (!id.HasValue) return;

        if (type == BusinessObjectType.Invoice)
        {
            InvoiceQuickViewDetailedPanel.Show(id);
            UnVisibleOtherPanel(BusinessObjectType.Invoice);
        }

        if (type == BusinessObjectType.CustomerCredit)
        {
            CustomerCreditQuickViewDetailedPanel.Show(id);
            UnVisibleOtherPanel(BusinessObjectType.CustomerCredit);
        }

        if (type == BusinessObjectType.SaleOrder)
        {
            SaleOrderQuickViewDetailedPanel.Show(id);
            UnVisibleOtherPanel(BusinessObjectType.SaleOrder);
        }

        if (type == BusinessObjectType.Deposit)
        {
            DepositEditViewPanel.Show(id);
            UnVisibleOtherPanel(BusinessObjectType.Deposit);
        }

        if (type == BusinessObjectType.Payment)
        {
            InvoiceBulkPaymentQuickViewDetailedPanel.Show(id);
            UnVisibleOtherPanel(BusinessObjectType.Payment);
        }
    }

    /// <summary>
    /// Hides each panel whose type differs from the one just shown; the parent's customer quick
    /// view is always hidden.
    /// </summary>
    private void UnVisibleOtherPanel(BusinessObjectType type)
    {
        if (type != BusinessObjectType.Invoice) InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
        if (type != BusinessObjectType.CustomerCredit) CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
        if (type != BusinessObjectType.SaleOrder) SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        if (type != BusinessObjectType.Deposit) DepositEditViewPanel.IsVisiblePanel = false;
        if (type != BusinessObjectType.Payment) InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
        ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
    }
    #endregion

    #region Overrides

    /// <summary>
    /// Sets up the type choices, the detail panels, the status choices and the default selections,
    /// then registers for change messages, and runs the base initialization last.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        Types = new()
        {
            SearchCustomerTransactionType.Invoices,
            SearchCustomerTransactionType.Credits,
            SearchCustomerTransactionType.Deposit,
            SearchCustomerTransactionType.CustomerRefundPayment,
            SearchCustomerTransactionType.CreditCardCapture,
            SearchCustomerTransactionType.Estimate,
            SearchCustomerTransactionType.Quote,
            SearchCustomerTransactionType.SaleOrder,
        };

        // Each injected panel is awaited in turn before it is exposed through its public property,
        // so a bound view never sees a panel that is not yet initialized.
        await _invoiceQuickViewDetailedPanel.Initialize();
        await _customerCreditQuickViewDetailedPanel.Initialize();
        await _saleOrderQuickViewDetailedPanel.Initialize();
        await _depositEditViewPanelViewModel.Initialize();
        await _invoiceBulkPaymentQuickViewDetailedPanelViewModel.Initialize();
        InvoiceQuickViewDetailedPanel = _invoiceQuickViewDetailedPanel;
        CustomerCreditQuickViewDetailedPanel = _customerCreditQuickViewDetailedPanel;
        SaleOrderQuickViewDetailedPanel = _saleOrderQuickViewDetailedPanel;
        DepositEditViewPanel = _depositEditViewPanelViewModel;
        InvoiceBulkPaymentQuickViewDetailedPanel = _invoiceBulkPaymentQuickViewDetailedPanelViewModel;

        Statuses = new ObservableRangeCollection<SaleOrderStatus>(GetAllStatuses());

        // The fields are written directly and the changes raised by hand, which sets the defaults
        // without going through the property setters.
        _selectedTypes = GetAllTypes();
        RaisePropertyChanged(() => SelectedTypes);

        _selectedStatuses = GetDefaultStatuses();
        RaisePropertyChanged(() => SelectedStatuses);
        // The summary is computed, so it needs its own change notification after the selection is
        // set.
        RaisePropertyChanged(() => SelectedStatusesSummary);

        // Any CustomerTransactionsChanged message reloads the list through
        // CustomerTransactionsChanged; the bool payload is ignored.
        Messenger.Register<bool>(EventMessageTypes.CustomerTransactionsChanged, CustomerTransactionsChanged, this);
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Base teardown runs first, then each panel is destroyed and cleared; the null checks make a
    /// second call skip panels that are already gone.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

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

        if (SaleOrderQuickViewDetailedPanel != null)
        {
            SaleOrderQuickViewDetailedPanel.Destroy();
            SaleOrderQuickViewDetailedPanel = null;
        }

        if (DepositEditViewPanel != null)
        {
            DepositEditViewPanel.Destroy();
            DepositEditViewPanel = null;
        }

        if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
        {
            InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
            InvoiceBulkPaymentQuickViewDetailedPanel = null;
        }
    }

    protected override async Task ActionAfterLoad(bool concat)
    {
        // Row ids are replaced by the model's SourceId, which the status and voucher lookups below
        // rely on.
        Items.ForEach(x => x.Id = x.Model.SourceId);
        // Only the page just loaded gets statuses; for example with Skip 50 and Take 50, rows 50
        // to 99 are sent, and rows that do not implement ISyncEntityViewModel are dropped.
        var itemsToLoadStatuses = Items.Skip((int)Filter.Skip).Take((int)Filter.Take).OfType<ISyncEntityViewModel>().ToList();
        await _syncEntityManager.LoadStatuses(itemsToLoadStatuses);
        await InitVoucherOrders();
    }

    /// <summary>
    /// Resolves IsVoucherOrder for rows where it is still null, so rows from earlier pages are not
    /// queried again.
    /// </summary>
    private async Task InitVoucherOrders()
    {
        var emptyOrders = Items.Where(x => x.IsVoucherOrder == null).ToList();
        // Only sale orders and invoices are sent to the voucher service, in one batch call.
        var dtos = emptyOrders
            .Where(x => x.BusinessObjectType is BusinessObjectType.SaleOrder or BusinessObjectType.Invoice)
            .Select(x => new IdEntityTypeDto { Id = x.Id, BusinessObjectType = x.BusinessObjectType })
            .ToList();

        var voucherOrderItems = await _voucherService.LoadIsVoucherOrder(dtos);

        foreach (var emptyOrder in emptyOrders)
        {
            // Any other type can't be a voucher order, so it is marked false without a lookup.
            if (emptyOrder.BusinessObjectType != BusinessObjectType.SaleOrder
                && emptyOrder.BusinessObjectType != BusinessObjectType.Invoice)
            {
                emptyOrder.IsVoucherOrder = false;
                continue;
            }

            var voucherOrder = voucherOrderItems.FirstOrDefault(x =>
                x.Id == emptyOrder.Id && x.BusinessObjectType == emptyOrder.BusinessObjectType);
            // A sale order or invoice missing from the service reply is treated as not a voucher
            // order.
            emptyOrder.IsVoucherOrder = voucherOrder?.IsVoucherOrder ?? false;
        }
    }

    /// <summary>
    /// Each result gets its own item view model from the dependency container; its initialization
    /// is started without awaiting, and the model and parent are then assigned.
    /// </summary>
    protected override IEnumerable<CustomerTransactionListItemViewModel> MapSearchResultToItems(
        IEnumerable<CustomerTransactionModel> items)
    {
        var result = new List<CustomerTransactionListItemViewModel>();

        foreach (var item in items)
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerTransactionListItemViewModel>();
            vm.Initialize().Forget();
            vm.Model = item;
            vm.ParentViewModel = this;

            result.Add(vm);
        }

        return result;
    }

    /// <summary>
    /// Copies the current UI selections into the shared Filter, which the search, counters, print
    /// and export all read.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.DateFrom = DateRange?.StartDate;
        Filter.DateTo = DateRange?.EndDate;
        Filter.Number = Number;
        Filter.Types = SelectedTypes;
        // An empty or null status selection becomes the MatchNothing value here instead of an
        // empty list.
        Filter.Statuses = (IList<SaleOrderStatus>)GetStatusesForSearch();

        // A null CustomerId turns into 0.
        Filter.CustomerId = CustomerId!.GetValueOrDefault();
        Filter.TransactionTab = SelectedTab;
        Filter.IncludeInReviewInvoices = IncludeInReviewInvoices;
        // Always apply amount filters to all tabs
        Filter.AmountFrom = AmountFrom;
        Filter.AmountTo = AmountTo;

        // In POS mode the Transactions tab always includes proforma invoices; every other case
        // follows IncludeOpenSo.
        if (IsPos && SelectedTab == CustomerTransactionTabs.Transactions)
        {
            Filter.IncludeProformaInvoices = true;
        }
        else
        {
            Filter.IncludeProformaInvoices = IncludeOpenSo;
        }

        // Date descending is only a default; any ordering already on the Filter is left as it is.
        if (string.IsNullOrEmpty(Filter.OrderBy))
        {
            Filter.OrderBy = nameof(CustomerTransactionListItemViewModel.Date);
            Filter.OrderDirection = OrderDirection.Descending;
        }
    }

    private List<SaleOrderStatus> GetStatusesForSearch()
    {
        if (SelectedStatuses?.Count > 0)
        {
            return SelectedStatuses;
        }

        return MatchNothing.ToList();
    }

    /// <summary>
    /// Counters are loaded with the same Filter as the list, so they match the applied search.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        Counters = await _customerService.LoadCustomerTransactionCounters(Filter);
    }

    /// <summary>
    /// Unlike ClearFilterInternal, this also reloads the data after the reset.
    /// </summary>
    protected override async Task ClearFilter()
    {
        ClearFilterInternal();
        await RefreshData();
    }

    #endregion

    #region Commands

    /// <summary>
    /// Needs a selected customer on the parent; it opens the bulk statements panel with that single
    /// customer and the current include flags.
    /// </summary>
    private void ShowCreateStatement(BusinessObjectType businessObjectType)
    {
        if (ParentViewModel?.SelectedModel == null) return;
        var dto = new BulkSendEmailOrderModel
        {
            OwnerId = ParentViewModel.SelectedModel.Id!.Value,
            OwnerName = ParentViewModel.SelectedModel.CustomerName
        };
        ParentViewModel?.BulkCreateStatementsPanel.Show(new BulkCreateStatementsInputModel
        {
            ObjectType = businessObjectType,
            Orders = new List<BulkSendEmailOrderModel> { dto },
            IncludeProformaInvoices = IncludeOpenSo,
            IncludeInReviewInvoices = IncludeInReviewInvoices
        });
    }


    /// <summary>
    /// Passes the current tab, the hosting window and the Filter as it stood after the last applied
    /// search.
    /// </summary>
    private async void PrintCustomerBalance(BaseChildControl window)
    {
        await _openBalancePrintManager.PrintHandle(SelectedTab, window, Filter);
    }

    private void AttachFiles()
    {
        // Opens the parent's attach-files list with no argument; if the parent is gone, nothing
        // happens.
        ParentViewModel?.AttachFilesList.Show(null);
    }

    private async Task CustomerTransactionsChanged(bool value)
    {
        await RefreshData();
    }

    /// <summary>
    /// Shows the memo text in a plain message window titled "Memo".
    /// </summary>
    private void ShowMemoPopup(string memo)
    {
        _messageDialog.ShowMessageWindow(memo, "Memo");
    }

    /// <summary>
    /// Builds the export from the current Filter; a null table ends the export silently, and so
    /// does cancelling the save dialog.
    /// </summary>
    private async Task ExportToExcel()
    {
        var dataTable = await _reportDataSourceService.ExportCustomerTransactionsToDataTable(Filter);

        if (dataTable == null) return;

        // The table name is set before writing, so it can label the sheet in the Excel file.
        dataTable.TableName = "Transactions";

        var saveFileDialog = new SaveFileDialog
        {
            Title = "Save Excel file",
            Filter = "Excel 2007-365|*.xlsx|Excel 97-2003 files|*.xls",
            FileName = "Transaction Export",
            AddExtension = true,
        };

        var result = saveFileDialog.ShowDialog();

        // ShowDialog returns a nullable bool, so only an explicit cancel (false) stops here.
        if (result == false)
        {
            return;
        }

        await dataTable.WriteToExcel(saveFileDialog.FileName);

        // Confirms success only after the file write has completed.
        var complete = new MessageRequest(DialogType.Information,
            "Transaction History Report has been exported to Excel.");
        _dialogHelper.ShowMessageWindow(complete);
    }

    private bool CanExportToExcel()
    {
        // Null Items counts as empty, so the command stays disabled.
        return Items?.Count > 0;
    }

    #endregion

    #region Help

    /// <summary>
    /// A new list on every call, so editing the selection never changes the defaults used later.
    /// </summary>
    private List<SearchCustomerTransactionType> GetAllTypes()
    {
        return
        [
            SearchCustomerTransactionType.Invoices,
            SearchCustomerTransactionType.Credits,
            SearchCustomerTransactionType.Deposit,
            SearchCustomerTransactionType.InvoiceBulkPayment,
            SearchCustomerTransactionType.CustomerRefundPayment,
            SearchCustomerTransactionType.CreditCardCapture,
            SearchCustomerTransactionType.Estimate,
            SearchCustomerTransactionType.Quote,
            SearchCustomerTransactionType.SaleOrder,
        ];
    }

    private List<SaleOrderStatus> GetAllStatuses()
    {
        return AllStatuses.ToList();
    }

    /// <summary>
    /// The default status selection leaves out PastDueEstimate, which is why the summary starts as
    /// "All except".
    /// </summary>
    private List<SaleOrderStatus> GetDefaultStatuses()
    {
        return AllStatuses.Where(x => x != SaleOrderStatus.PastDueEstimate).ToList();
    }

    #endregion
}
