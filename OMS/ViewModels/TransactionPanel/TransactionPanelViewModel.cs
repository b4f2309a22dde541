/*
 * Runs the transaction side panel of a document page. It holds child view models for the customer
 * and vendor summaries, order info, related transactions, invoices, bills, logs and totals, and
 * PageType decides which of them are loaded. InitializeInternal is expected first: it derives
 * AvailableTabs and the first tab, then links and initialises the order, transactions, invoice and
 * bill children. Until it runs, TransactionTransactionsInfo is null and loading skips that child.
 * The caller then sets Customer, VendorId and ParentId or ParentIds and calls RefreshData,
 * RefreshDataAsync or ReInit. All three go through LoadData, which fetches the summaries, fills
 * the children, copies returned action logs into TransactionLogs and, on a first load, picks the
 * starting tab.
 */
using MireDex.Client.Utils;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.TransactionPanel;

public class TransactionPanelViewModel : BaseViewModel
{
    /// <summary>
    /// LoadData uses these two services only to fetch the customer and vendor summary models.
    /// </summary>
    private readonly CustomerService _customerService;
    private readonly VendorService _vendorService;
    private WeakReferenceEx<EditViewModel> _parentViewModel;
    private WeakReferenceEx<IAddFreightParentViewModel> _addFreightParent;
    private CustomerShortDto _customer;
    private bool _hideVendorInfo;
    /// <summary>
    /// TransactionTabs is used as a flag set: the available tabs are tested with HasFlag, while the
    /// selected tab is a single value.
    /// </summary>
    private TransactionTabs _availableTabs;
    private TransactionTabs _selectedTab;
    private PageType _pageType;
    private bool _isInitialized;
    private bool _canUseUserTasks;
    private bool _needToShowOrderTotalValidation;
    private bool _orderTotalValid;

    private CustomerSummaryInfoViewModel _customerSummaryInfo;
    private VendorSummaryInfoViewModel _vendorSummaryInfo;
    private TransactionOrderInfoViewModel _orderInfo;
    private TransactionInvoicesInfoViewModel _invoiceInfo;
    private TransactionBillsInfoViewModel _billInfo;
    private bool _showBillProfitAndLoss;
    private BillProfitAndLossTotalsViewModel _billProfitAndLossTotals;
    private bool _showDeliveryTotals;
    private DeliveryTotalsViewModel _deliveryTotals;
    private bool _hideDeliveryTotalsOnTransactionPanel;
    private TransactionTransactionsInfoViewModel _transactionTransactionsInfo;


    /// <summary>
    /// The injected summary and transactions instances are kept aside and published through their
    /// properties only when there is data. LoadData switches the customer and vendor summaries
    /// between these instances and null, and InitializeInternal assigns the transactions instance
    /// after it is initialised.
    /// </summary>
    private readonly CustomerSummaryInfoViewModel _customerSummaryInfoTemp;
    private readonly VendorSummaryInfoViewModel _vendorSummaryInfoTemp;
    private readonly TransactionTransactionsInfoViewModel _transactionTransactionsInfoTemp;

    /// <summary>
    /// The constructor only stores dependencies and loads nothing. The order, invoice, bill, logs,
    /// delivery and profit-and-loss view models are exposed at once, while the three held-back
    /// instances wait for InitializeInternal or LoadData.
    /// </summary>
    public TransactionPanelViewModel(NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        CustomerService customerService,
        VendorService vendorService,
        TransactionOrderInfoViewModel transactionOrderInfoViewModel,
        TransactionTransactionsInfoViewModel transactionTransactionsInfoViewModel,
        TransactionInvoicesInfoViewModel transactionInvoicesInfoViewModel,
        TransactionBillsInfoViewModel transactionBillsInfoViewModel,
        TransactionLogsViewModel transactionLogsViewModel,
        CustomerSummaryInfoViewModel customerSummaryInfoViewModel,
        VendorSummaryInfoViewModel vendorSummaryInfoViewModel,
        DeliveryTotalsViewModel deliveryTotalsViewModel,
        BillProfitAndLossTotalsViewModel billProfitAndLossTotalsViewModel) : base(navigationManager, messenger, viewParams)
    {
        _customerService = customerService;
        _vendorService = vendorService;
        _orderInfo = transactionOrderInfoViewModel;
        _transactionTransactionsInfoTemp = transactionTransactionsInfoViewModel;
        _invoiceInfo = transactionInvoicesInfoViewModel;
        _billInfo = transactionBillsInfoViewModel;
        TransactionLogs = transactionLogsViewModel;
        _customerSummaryInfoTemp = customerSummaryInfoViewModel;
        _vendorSummaryInfoTemp = vendorSummaryInfoViewModel;
        _deliveryTotals = deliveryTotalsViewModel;
        _billProfitAndLossTotals = billProfitAndLossTotalsViewModel;
    }


    public bool IsDraft { get; set; }
    public long? ParentId { get; set; }
    public bool AwaitingAcknowledgement { get; set; }
    /// <summary>
    /// ParentIds lists the documents to load. When it is null, LoadData builds it from ParentId, so
    /// setting one id is enough. The related-transactions child loads only its first element.
    /// </summary>
    public IList<long>? ParentIds { get; set; }

    /// <summary>
    /// The setter wraps every value, null included, in a new WeakReferenceEx. The getter returns
    /// that wrapper's Target, or null if nothing was ever assigned.
    /// </summary>
    public EditViewModel? ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<EditViewModel>(value);
    }

    public IAddFreightParentViewModel? AddFreightParentViewModel
    {
        get => _addFreightParent?.Target;
        set => _addFreightParent = new WeakReferenceEx<IAddFreightParentViewModel>(value);
    }

    public bool HideAmountOnTransactions { get; set; }
    public TransactionLogsViewModel TransactionLogs { get; set; }

    /// <summary>
    /// The change history of the document: its transaction log.
    /// </summary>
    public TransactionLogsViewModel History => TransactionLogs;

    /// <summary>
    /// The revisions of the document and its lines: its transaction log.
    /// </summary>
    public TransactionLogsViewModel RevisionHistoryList => TransactionLogs;

    /// <summary>
    /// These flag setters store the value and raise a change notification without comparing against
    /// the old value, so every assignment notifies, even an unchanged one.
    /// </summary>
    public bool HideVendorInfo
    {
        get => _hideVendorInfo;
        set
        {
            _hideVendorInfo = value;
            RaisePropertyChanged("HideVendorInfo");
        }
    }
    public bool CanUseUserTasks
    {
        get => _canUseUserTasks;
        set
        {
            _canUseUserTasks = value;
            RaisePropertyChanged("CanUseUserTasks");
        }
    }
    public bool NeedToShowOrderTotalValidation
    {
        get => _needToShowOrderTotalValidation;
        set
        {
            _needToShowOrderTotalValidation = value;
            RaisePropertyChanged("NeedToShowOrderTotalValidation");
        }
    }
    public bool OrderTotalValid
    {
        get => _orderTotalValid;
        set
        {
            _orderTotalValid = value;
            RaisePropertyChanged("OrderTotalValid");
        }
    }
    /// <summary>
    /// PageType drives the tabs computed in InitializeInternal, the loaders LoadData calls, and
    /// DepositOrderTypeName. Changing it after initialisation does not recompute AvailableTabs.
    /// </summary>
    public PageType PageType
    {
        get => _pageType;
        set
        {
            _pageType = value;
            RaisePropertyChanged("PageType");
        }
    }
    /// <summary>
    /// Short deposit label: PurchaseOrder gives "PO", SalesOrders gives "SO", and any other page
    /// type gives an empty string.
    /// </summary>
    public string DepositOrderTypeName
    {
        get
        {
            return PageType switch
            {
                PageType.PurchaseOrder => "PO",
                PageType.SalesOrders => "SO",
                _ => string.Empty
            };
        }
    }

    /// <summary>
    /// Only LoadData assigns this, either the held instance or null when there is no customer id or
    /// the customer is anonymous.
    /// </summary>
    public CustomerSummaryInfoViewModel CustomerSummaryInfo
    {
        get => _customerSummaryInfo;
        private set
        {
            _customerSummaryInfo = value;
            RaisePropertyChanged("CustomerSummaryInfo");
        }
    }

    public VendorSummaryInfoViewModel VendorSummaryInfo
    {
        get => _vendorSummaryInfo;
        private set
        {
            _vendorSummaryInfo = value;
            RaisePropertyChanged("VendorSummaryInfo");
        }
    }

    /// <summary>
    /// OrderInfo has no setter, so InitializeInternal raises its change notification by name after
    /// initialising it.
    /// </summary>
    public TransactionOrderInfoViewModel OrderInfo => _orderInfo;

    /// <summary>
    /// This stays null until InitializeInternal assigns the initialised instance.
    /// </summary>
    public TransactionTransactionsInfoViewModel TransactionTransactionsInfo
    {
        get => _transactionTransactionsInfo;
        private set
        {
            _transactionTransactionsInfo = value;
            RaisePropertyChanged("TransactionTransactionsInfo");
        }
    }

    public TransactionInvoicesInfoViewModel InvoiceInfo => _invoiceInfo;
    public TransactionBillsInfoViewModel BillInfo => _billInfo;
    public bool ShowBillProfitAndLoss
    {
        get => _showBillProfitAndLoss;
        set
        {
            _showBillProfitAndLoss = value;
            RaisePropertyChanged("ShowBillProfitAndLoss");
        }
    }
    public BillProfitAndLossTotalsViewModel BillProfitAndLossTotals => _billProfitAndLossTotals;
    public bool ShowDeliveryTotals
    {
        get => _showDeliveryTotals;
        set
        {
            _showDeliveryTotals = value;
            RaisePropertyChanged("ShowDeliveryTotals");
        }
    }
    public DeliveryTotalsViewModel DeliveryTotals => _deliveryTotals;
    public bool HideDeliveryTotalsOnTransactionPanel
    {
        get => _hideDeliveryTotalsOnTransactionPanel;
        set
        {
            _hideDeliveryTotalsOnTransactionPanel = value;
            RaisePropertyChanged("HideDeliveryTotalsOnTransactionPanel");
        }
    }
    /// <summary>
    /// The setter raises no notification. LoadData reads Id and IsAnonymous from it to decide
    /// whether to load a customer summary.
    /// </summary>
    public CustomerShortDto Customer
    {
        get => _customer;
        set => _customer = value;
    }
    /// <summary>
    /// VendorId drives the vendor summary load and the log owner on vendor pages. The child view
    /// models also pass it as owner when opening a transaction.
    /// </summary>
    public long? VendorId { get; set; }
    public long? BussinesObjectId { get; set; }
    public IOrderViewModel? Order { get; set; }
    public bool HasTax { get; set; }

    /// <summary>
    /// The order info's calculated total rounded for display, e.g. 14.745 gives 14.75.
    /// </summary>
    public decimal DisplayTotal => RoundHelper.RoundTotal(OrderInfo.CalculatedTotal);

    /// <summary>
    /// True while the order info holds payment term settings with at least one item.
    /// </summary>
    public bool ShowOrderPaymentTermsTotals => OrderInfo?.OrderPaymentTermSettings?.Items?.Count > 0;

    public TransactionTabs SelectedTab
    {
        get => _selectedTab;
        set
        {
            _selectedTab = value;
            RaisePropertyChanged("SelectedTab");
        }
    }

    public bool IsInitialized
    {
        get => _isInitialized;
        set
        {
            _isInitialized = value;
            RaisePropertyChanged("IsInitialized");
        }
    }

    /// <summary>
    /// Only InitializeInternal assigns this, from PageType.
    /// </summary>
    public TransactionTabs AvailableTabs
    {
        get => _availableTabs;
        private set
        {
            _availableTabs = value;
            RaisePropertyChanged("AvailableTabs");
        }
    }

    /// <summary>
    /// Both refresh methods simply forward to LoadData. Passing true for initNew adds the wait
    /// indicator, the starting-tab choice and IsInitialized.
    /// </summary>
    public async Task RefreshDataAsync(bool initNew = false)
    {
        await LoadData(initNew);
    }

    public async Task RefreshData(bool initNew = false)
    {
        await LoadData(initNew);
    }

    /// <summary>
    /// Reloads the panel as on first load when the owning order is reinitialised.
    /// </summary>
    public async Task ReInit()
    {
        await LoadData(true);
    }

    /// <summary>
    /// Order matters here. AvailableTabs must be set before GetFirstTab reads it, and each child
    /// gets this panel as ParentViewModel before its Initialize runs. The base result is returned
    /// whatever the children do.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        AvailableTabs = PageType.ConvertToTransactionTabs();
        SelectedTab = AvailableTabs.GetFirstTab();

        OrderInfo.ParentViewModel = this;
        await OrderInfo.Initialize();
        RaisePropertyChanged("OrderInfo");

        // The transactions child is published through TransactionTransactionsInfo only after its
        // Initialize completes.
        _transactionTransactionsInfoTemp.ParentViewModel = this;
        await _transactionTransactionsInfoTemp.Initialize();
        TransactionTransactionsInfo = _transactionTransactionsInfoTemp;

        InvoiceInfo.ParentViewModel = this;
        await InvoiceInfo.Initialize();
        RaisePropertyChanged("InvoiceInfo");

        BillInfo.ParentViewModel = this;
        await BillInfo.Initialize();
        RaisePropertyChanged("BillInfo");

        return result;
    }

    /// <summary>
    /// LoadData works in stages: customer summary, vendor summary, per-document data chosen by
    /// PageType, and then, on a first load only, the starting tab. Wait(true) is issued only for
    /// initNew, but Wait(false) runs whenever the method gets past the loads.
    /// </summary>
    private async Task LoadData(bool initNew)
    {
        if (initNew)
        {
            Wait(true);
        }

        // Without a usable customer, the summary property is set to null so a previous customer's
        // summary does not stay shown.
        if (Customer?.Id != null && !Customer.IsAnonymous)
        {
            // The summary is fetched before the instance is published. The second change
            // notification follows the Model and parent assignment, so bindings re-read the filled
            // instance, and Initialize runs last.
            var customerSummaryInfo = await _customerService.LoadSummaryTransactionInfo(Customer.Id.Value);
            CustomerSummaryInfo = _customerSummaryInfoTemp;
            CustomerSummaryInfo.Model = customerSummaryInfo;
            CustomerSummaryInfo.ParentViewModel = this;
            RaisePropertyChanged("CustomerSummaryInfo");
            await CustomerSummaryInfo.Initialize();
        }
        else
        {
            CustomerSummaryInfo = null;
        }

        if (this.VendorId != null)
        {
            var vendorSummaryInfo = await _vendorService.LoadSummaryTransactionInfo(VendorId.Value);
            VendorSummaryInfo = _vendorSummaryInfoTemp;
            VendorSummaryInfo.Model = vendorSummaryInfo;
            VendorSummaryInfo.ParentViewModel = this;
            RaisePropertyChanged("VendorSummaryInfo");
            await VendorSummaryInfo.Initialize();
        }
        else
        {
            VendorSummaryInfo = null;
        }

        // A lone ParentId becomes a one-element list. An existing ParentIds is kept as it is, so
        // the two can differ.
        if (ParentId != null && ParentIds == null)
        {
            ParentIds = new List<long>() { ParentId.Value };
        }

        if (ParentIds != null)
        {
            // IsCustomerPageType has three outcomes. True loads OrderInfo for the single ParentId
            // and takes its logs. False loads the related-transactions child for ParentIds and
            // takes its logs. Null loads OrderInfo without logs.
            bool? isCustomerType = _pageType.IsCustomerPageType();
            bool singleOrderInfoLoaded = false;

            if (isCustomerType.HasValue && isCustomerType.Value)
            {
                // ParentId may be null here when only ParentIds was given. singleOrderInfoLoaded
                // records whether OrderInfo was loaded for one concrete id.
                var logsTask = await OrderInfo.RefreshData(ParentId, PageType);

                // Set flag if single-order branch loaded OrderInfo
                singleOrderInfoLoaded = ParentId != null;
                
                if (logsTask != null)
                {
                    // ReplaceRange swaps the whole log list, so logs from an earlier document do
                    // not pile up. When no logs come back, the old list stays.
                    TransactionLogs.Logs.ReplaceRange(logsTask);
                }
            }

            // This step is skipped before InitializeInternal has run, because
            // TransactionTransactionsInfo is still null then.
            if (isCustomerType.HasValue && !isCustomerType.Value && TransactionTransactionsInfo != null)
            {
                var logsTask = await TransactionTransactionsInfo.LoadData(ParentIds, PageType);

                if (logsTask != null)
                {
                    TransactionLogs.Logs.ReplaceRange(logsTask);
                }
            }

            if (isCustomerType == null)
            {
                await OrderInfo.RefreshData(ParentId, PageType);
                singleOrderInfoLoaded = ParentId != null;
            }

            // On Invoices pages, OrderInfo is reloaded for the full list unless it was already
            // loaded for exactly that one id. For example, ParentId 7 with ParentIds [7] skips the
            // reload, while [7, 9] triggers it. When singleOrderInfoLoaded is false, the check
            // stops before ParentId is dereferenced.
            if (PageType == PageType.Invoices)
            {
                if (!singleOrderInfoLoaded || !ParentIds.SequenceEqual(new long[] { ParentId!.Value }))
                {
                    await OrderInfo.RefreshData(ParentIds, PageType);
                }
            }
            else if (PageType == PageType.Bills)
            {
                // Bills pages refresh the bill child; every other page type refreshes the invoice
                // child.
                await BillInfo.RefreshData(ParentIds);
            }
            else
            {
                await InvoiceInfo.RefreshData(ParentIds);
            }

            if (PageType == PageType.Vendor)
            {
                TransactionLogs.SetOwnerId(VendorId);
            }
        }

        // This clears the indicator even when initNew is false and no wait was started.
        Wait(false);

        // On a first load, AwaitingAcknowledgement forces the Transactions tab. Otherwise, with no
        // related transactions, the first match wins among Transactions, bill profit-and-loss for
        // Bills, DeliveryTotals, and QuoteInfo for Estimate. After that, an available OrderInfo
        // tab with no related documents overrides the choice. Example: a Bills page without the
        // Transactions flag, with no related transactions but with related documents, ends on
        // BillAndProfitLoss.
        if (initNew)
        {
            if (AwaitingAcknowledgement)
            {
                SelectedTab = TransactionTabs.Transactions;
            }
            else
            {
                if (TransactionTransactionsInfo?.RelatedTransactions == null ||
                    TransactionTransactionsInfo.RelatedTransactions.Count == 0)
                {
                    if (AvailableTabs.HasFlag(TransactionTabs.Transactions))
                    {
                        SelectedTab = TransactionTabs.Transactions;
                    }
                    else if (PageType == PageType.Bills)
                    {
                        SelectedTab = TransactionTabs.BillAndProfitLoss;
                    }
                    else if (AvailableTabs.HasFlag(TransactionTabs.DeliveryTotals))
                    {
                        SelectedTab = TransactionTabs.DeliveryTotals;
                    }
                    else if (PageType == PageType.Estimate)
                    {
                        SelectedTab = TransactionTabs.QuoteInfo;
                    }
                }

                if (AvailableTabs.HasFlag(TransactionTabs.OrderInfo))
                {
                    if (OrderInfo.RelatedDocuments == null || OrderInfo.RelatedDocuments.Count == 0)
                    {
                        SelectedTab = TransactionTabs.OrderInfo;
                    }
                }
            }

            // IsInitialized is set only here, after the first-load tab choice; later refreshes
            // leave it unchanged.
            IsInitialized = true;
        }
    }

    /// <summary>
    /// The child view models are destroyed before the parent link is cleared and before the base
    /// teardown.
    /// </summary>
    protected override void DestroyInternal()
    {
        CustomerSummaryInfo?.Destroy();
        OrderInfo?.Destroy();
        InvoiceInfo?.Destroy();
        BillInfo?.Destroy();
        VendorSummaryInfo?.Destroy();
        TransactionTransactionsInfo?.Destroy();
        TransactionLogs?.Destroy();
        BillProfitAndLossTotals?.Destroy();

        ParentViewModel = null;

        base.DestroyInternal();
    }
}
