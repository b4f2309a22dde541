/*
 * Holds the state, injected collaborators and commands of the invoice editing screen, as one part
 * of a partial view model built on the shared order base with custom data. The constructor stores
 * each service in a field, registers most child panels with the suppress manager, and points the
 * payment, currency and price-history panels back at this instance. It also builds the user-task
 * and tag-attention helpers around lambdas that read Model when called, since the invoice is
 * loaded later by Initialize. Commands are properties created through the base GetCommand and
 * GetAsyncCommand helpers, each with a handler and, for most, a can-execute check. Report commands
 * pass this view model plus the non-empty item and expense models to the invoice reports manager,
 * while spec-sheet reports go to their own print service.
 */
using System.ComponentModel;
using MireDex.Client.Commands;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Invoice.ContractLock;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Taxes;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.Navigation;
using OMS.Utils;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Invoice.Edit.Managers;
using OMS.ViewModels.Invoice.Managers;
using OMS.ViewModels.Payments;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.ViewModels.TransactionPanel;
using System.Net.Mail;
using Newtonsoft.Json;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Settings;
using OMS.Models.Shared.Invoice;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Payment;
using OMS.Reports;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.Payment;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.UnitOfMeasure.Models.Item;
using OMS.ViewModels.Core.Helpers;
using OMS.Models.Shared;
using OMS.Remote.Services.Schedule;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Enums.Manufacturing;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Helpers;
using NLog;
using OMS.Controls;
using OMS.View.Core.UserControls.Base;
using System.Collections.ObjectModel;
using OMS.Core.Managers;
using OMS.Helpers.Report;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.SaleOrder.ContractLock.Models;

namespace OMS.ViewModels.Invoice.Edit;

public partial class InvoiceViewModel : BaseOrderWithCustomDataViewModel<InvoiceModel, InvoiceItemModel, InvoiceItemViewModel>, ICustomerPaymentBasedViewModel,
    IDiscountableOrderModel, ISyncEntityViewModel, IInvoiceDetailedPanelParent,
    IHandleEscOrder, IAskAndQuickSaveViewModel<InvoiceModel>, ICalculateOrderTotal
{
    #region Fields

    /// <summary>
    /// The contract-lock state and its baseline lines are plain fields, not readonly, and the
    /// constructor does not set them, so they are filled in after construction rather than
    /// injected.
    /// </summary>
    private InvoiceContractLockStateDto _invoiceContractLockState;
    private IList<ContractLockLineSnapshot> _contractLockBaselineLines;
    /// <summary>
    /// From here to _tagAttentionController every field is readonly and set exactly once in the
    /// constructor; all of them but _taxSelector are copied straight from constructor parameters.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;
    private readonly InvoiceService _invoiceService;
    private readonly ContractLockService _contractLockService;
    private readonly IContractLockBalanceHelper _contractLockBalanceHelper;
    private readonly IContractLockChangesHelper _contractLockChangesHelper;
    private readonly MessageDialog _messageDialog;
    private readonly TaxItemService _taxItemService;
    private readonly PaymentService _paymentService;
    private readonly CustomerService _customerService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly PaymentTermService _paymentTermService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
    private readonly InvoiceInitManager _invoiceInitManager;
    private readonly TaxCodeService _taxCodeService;
    private readonly AddressManager _addressManager;
    private readonly SalesRepresentativeService _salesRepresentativeService;
    private readonly SaleOrderService _saleOrderService;
    private readonly PaymentsPrintService _paymentsPrintService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ItemService _itemService;
    private readonly AddressMapper _addressMapper;
    private readonly WarehouseService _warehouseService;
    private readonly IInvoiceReportsManager _invoiceReportsManager;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly SecurityManager _securityManager;
    private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
    private readonly InvoiceItemService _invoiceItemService;
    private readonly ISuppressViewModelManager _suppressViewModelManager;
    private readonly SpecSheetPrintService _specSheetPrintService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly ISendNotificationManager _sendNotificationManager;
    /// <summary>
    /// Unlike its neighbours this is not injected: the constructor creates it from this instance
    /// and the tax code setting service.
    /// </summary>
    private readonly ITaxSelector _taxSelector;
    private readonly TaxCodeSettingService _taxCodeSettingService;
    private readonly DocumentTagAttentionController _tagAttentionController;
    /// <summary>
    /// The tag picker and the attention-reason picker each have their own suggestion list, selected
    /// entry and bool flag, so the state of one picker never touches the other's.
    /// </summary>
    private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
    private DocumentTagDto _selectedTag;
    private bool _suppressTagAssign;
    private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
    private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
    private bool _suppressAttentionNeededReasonAssign;

    /// <summary>
    /// From here on the fields are mutable screen state; none of them is assigned in the
    /// constructor, so each keeps its default until other code sets it.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
    private bool _isView;
    private bool _showPaymentsPanel;
    private bool _selectedAll;
    private bool _selectedAllExpenses;
    private ColumnSelectorViewModel _expensesColumnSelector;
    private bool _isVisibleInfoPanel;
    private string _searchQuery;
    private string _searchExpenseQuery;
    private ObservableRangeCollection<TaxItemDto> _taxItems;
    /// <summary>
    /// ICollectionView lets a grid sort, filter or group its rows without reordering the underlying
    /// item collection; a second view of the same kind is kept for expenses.
    /// </summary>
    private ICollectionView _orderItemsView;
    private TransactionPanelViewModel _transactionPanel;
    private bool _canWriteOffPayment;
    private CustomerShortDto _savedCustomer;
    /// <summary>
    /// Nullable, so besides true and false it can also hold null, a state that is neither.
    /// </summary>
    private bool? _customerRequiresCustomerPo;
    private decimal _totalWeight;
    /// <summary>
    /// Pallet total is nullable while _totalWeight is not, so a missing pallet count can be told
    /// apart from a count of zero.
    /// </summary>
    private decimal? _totalPallets;
    private bool _usePallets;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _allocationWarehouses;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
    private bool _itemsRadioButtonIsChecked;
    private bool _expensesRadioButtonIsChecked;
    private InvoiceExpenseItemViewModel _selectedOrderExpense;
    private long _itemsCount;
    private long _expensesCount;
    private bool _viewDiscountAsHorizontalLine;
    private decimal? _itemsDiscountAmount;
    private bool _infoTabHasErrors;
    private bool _itemsTabHasErrors;
    private bool _isSorted;
    private CompanySettingsDto _companySettings;
    /// <summary>
    /// Together with _isSorted this records the item sort state that the sort commands below act
    /// on.
    /// </summary>
    private InvoiceItemSortField _currentSortField;
    private bool _isValidInfoPanel;
    private bool _showOnlyAttentionItems;
    private bool _hideCustomerNameOnShipToAddress;
    private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
    private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
    private string _billingAddress;
    private ObservableCollection<BrandDto> _brands;
    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    private string _shippingAddress;
    private List<NameDescriptionDto> _categories;
    private EntitySyncStatus _syncStatus;
    /// <summary>
    /// Nullable, so it can be empty, as when no sync date is recorded.
    /// </summary>
    private DateTime? _lastSyncDate;
    private bool _showTax;
    private List<SalesRepresentativeDto> _altSalesReps;
    private ObservableRangeCollection<InvoiceExpenseItemViewModel> _expenses;
    private ObservableRangeCollection<SaleOrderExpensesModel> _expensesTotals;
    private ICollectionView _expensesView;
    private bool _useCases;
    /// <summary>
    /// Readonly and injected like the service fields above, even though it is declared among the
    /// mutable state; the constructor assigns it alongside the other services.
    /// </summary>
    private readonly IDiscountManager _discountManager;
    private bool _hasItemDiscount;
    private InvoiceEditTabMenu _selectedTabMenu;
    /// <summary>
    /// Also readonly and injected; it is assigned together with _discountManager in the
    /// constructor.
    /// </summary>
    private readonly IExcelHelper _excelHelper;

    #endregion

    #region Constructor

    /// <summary>
    /// The constructor only wires collaborators and panels; the invoice itself is loaded by
    /// Initialize through the invoice init manager.
    /// </summary>
    public InvoiceViewModel(OMS.ViewModels.Core.Validation.IValidationManager validationManager,
        MireDex.Client.Utils.ViewParams viewParams,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        OMS.Remote.Services.User.UserOrderActivityService userOrderActivityService,
        ITransactionNavigationHelper transactionNavigationHelper,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
        NavigationExplorer navigationExplorer,
        InvoiceService invoiceService,
        ContractLockService contractLockService,
        IContractLockBalanceHelper contractLockBalanceHelper,
        IContractLockChangesHelper contractLockChangesHelper,
        MessageDialog messageDialog,
        TaxItemService taxItemService,
        PaymentService paymentService,
        CustomerService customerService,
        InvoicePrintService invoicePrintService,
        PaymentTermService paymentTermService,
        OrderCurrencyItemMapper orderCurrencyItemMapper,
        InvoiceInitManager invoiceInitManager,
        TaxCodeService taxCodeService,
        AddressManager addressManager,
        SalesRepresentativeService salesRepresentativeService,
        SaleOrderService saleOrderService,
        PaymentsPrintService paymentsPrintService,
        CompanySettingsProvider companySettingsProvider,
        ItemService itemService,
        AddressMapper addressMapper,
        WarehouseService warehouseService,
        IInvoiceReportsManager invoiceReportsManager,
        ChartOfAccountService chartOfAccountService,
        UnitOfMeasureManager unitOfMeasureManager,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        SecurityManager securityManager,
        ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper,
        InvoiceItemService invoiceItemService,
        ISuppressViewModelManager suppressViewModelManager,
        SpecSheetPrintService specSheetPrintService,
        DynamicDictionaryService dynamicDictionaryService,
        ISendNotificationManager sendNotificationManager,
        TaxCodeSettingService taxCodeSettingService,
        DocumentTagAttentionController tagAttentionController,
        IDiscountManager discountManager,
        IExcelHelper excelHelper,
        OMS.Remote.Services.User.UserTaskService userTaskService,
        OMS.Core.Helpers.WebPortalNavigationHelper webPortalNavigationHelper,
        DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        IPaymentPanelViewModel paymentPanel,
        OMS.ViewModels.Core.AttachFiles.AttachFilesListViewModel attachFilesListViewModel,
        OMS.ViewModels.Orders.Currency.OrderCurrencyViewModel<InvoiceModel> orderCurrencyViewModel,
        OMS.ViewModels.Invoice.Edit.ActionsManager.InvoiceActionsManagerPanelViewModel invoiceActionsManagerPanelViewModel,
        OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels.ECommerceTrackingInfoDetailedPanelViewModel trackingInfoPanel,
        OMS.ViewModels.Item.DetailedPanels.ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        OMS.ViewModels.Customer.DetailedPanels.CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanel,
        OMS.ViewModels.Invoice.QuickView.InvoiceQuickViewPanelViewModel invoiceQuickViewPanel,
        OMS.ViewModels.Invoice.Freight.InvoiceFreightPanelViewModel freightPanel,
        OMS.ViewModels.Item.DetailedPanels.ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel,
        OMS.ViewModels.LandedCost.DetailedPanels.SourceOrderLandedCostLinkedDetailedPanelViewModel sourceOrderLandedCostLinkedDetailedPanelViewModel,
        ColumnSelectorViewModel columnSelector,
        ColumnSelectorViewModel expensesColumnSelector
    ) : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService,
        transactionNavigationHelper, updateOrderItemRowNumberHelper)
    {
        // Each service is copied into its matching readonly field with no null check, so whatever
        // the caller passes is exactly what later calls use.
        _navigationExplorer = navigationExplorer;
        _invoiceService = invoiceService;
        _contractLockService = contractLockService;
        _contractLockBalanceHelper = contractLockBalanceHelper;
        _contractLockChangesHelper = contractLockChangesHelper;
        _messageDialog = messageDialog;
        _taxItemService = taxItemService;
        _paymentService = paymentService;
        _customerService = customerService;
        _invoicePrintService = invoicePrintService;
        _paymentTermService = paymentTermService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _orderCurrencyItemMapper = orderCurrencyItemMapper;
        _invoiceInitManager = invoiceInitManager;
        _taxCodeService = taxCodeService;
        _addressManager = addressManager;
        _salesRepresentativeService = salesRepresentativeService;
        _saleOrderService = saleOrderService;
        _paymentsPrintService = paymentsPrintService;
        _companySettingsProvider = companySettingsProvider;
        _itemService = itemService;
        _addressMapper = addressMapper;
        _warehouseService = warehouseService;
        _invoiceReportsManager = invoiceReportsManager;
        _chartOfAccountService = chartOfAccountService;
        _unitOfMeasureManager = unitOfMeasureManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _securityManager = securityManager;
        _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
        _invoiceItemService = invoiceItemService;
        _suppressViewModelManager = suppressViewModelManager;
        _specSheetPrintService = specSheetPrintService;
        _dynamicDictionaryService = dynamicDictionaryService;
        _sendNotificationManager = sendNotificationManager;
        _taxCodeSettingService = taxCodeSettingService;
        _tagAttentionController = tagAttentionController;
        _discountManager = discountManager;
        _excelHelper = excelHelper;

        // The payment panel serves a customer, with this screen as its parent, before the
        // approval handler is attached.
        PaymentPanel = paymentPanel;
        PaymentPanel.UserType = UserType.Customer;
        PaymentPanel.ParentViewModel = this;
        PaymentPanel.PaymentViewModel.ChargePaymentApproved.Add(OnChargePaymentApproved);

        // Each child panel is registered with the suppress manager before it is exposed through
        // its property; this holds for every injected panel except the payment panel, the
        // landed-cost panel and the two column selectors.
        _suppressViewModelManager.AddSuppressedViewModel(attachFilesListViewModel);
        AttachFilesList = attachFilesListViewModel;

        _suppressViewModelManager.AddSuppressedViewModel(orderCurrencyViewModel);
        OrderCurrencyViewModel = orderCurrencyViewModel;
        // Both lines point the currency panel back at this instance: it gets this view model as
        // parent and a callback bound to ApplyAmount, created with false as its second argument.
        OrderCurrencyViewModel.ParentViewModel = this;
        OrderCurrencyViewModel.ApplyAmount = new(ApplyAmount, false);

        _suppressViewModelManager.AddSuppressedViewModel(invoiceActionsManagerPanelViewModel);
        InvoiceActionsManagerPanelViewModel = invoiceActionsManagerPanelViewModel;
        // Removed again in DestroyInternal.
        InvoiceActionsManagerPanelViewModel.Saved.Add(InvoiceActionsManagerPanelViewModel_Saved);

        _suppressViewModelManager.AddSuppressedViewModel(trackingInfoPanel);
        TrackingInfoPanel = trackingInfoPanel;

        _suppressViewModelManager.AddSuppressedViewModel(itemQuickViewDetailedPanelViewModel);
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;

        _suppressViewModelManager.AddSuppressedViewModel(customerQuickViewDetailedPanel);
        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanel;

        _suppressViewModelManager.AddSuppressedViewModel(invoiceQuickViewPanel);
        InvoiceQuickViewPanel = invoiceQuickViewPanel;

        _suppressViewModelManager.AddSuppressedViewModel(freightPanel);
        FreightPanel = freightPanel;

        _suppressViewModelManager.AddSuppressedViewModel(itemVendorPriceHistoryDetailedViewModel);
        PriceHistoryDetailedPanelViewModel = itemVendorPriceHistoryDetailedViewModel;
        // Like the payment and currency panels, the price-history panel is given this view model
        // as its parent; the other registered panels are only stored.
        PriceHistoryDetailedPanelViewModel.ParentViewModel = this;

        // Its Saved handler is attached in AttachEvents.
        OrderLandedCostLinkedDetailedPanelViewModel = sourceOrderLandedCostLinkedDetailedPanelViewModel;

        // Both selectors share one type, so only parameter position tells them apart: the first
        // becomes ColumnSelector and the second is kept in _expensesColumnSelector.
        ColumnSelector = columnSelector;
        _expensesColumnSelector = expensesColumnSelector;

        // UserTasks is created here rather than injected. Initialize receives a lambda instead of
        // Model itself because the invoice is loaded later; each call reads whichever Model is
        // current at that time.
        UserTasks = new DocumentUserTasksViewModel(userTaskService, webPortalNavigationHelper, navigationExplorer, viewParams);
        UserTasks.Initialize(() => Model, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.Invoices);
        // Removed again in DestroyInternal.
        UserTasks.PropertyChanged += OnUserTasksPropertyChanged;

        // TagAttention is set up the same way: the Model lambda is read when needed, and the
        // change callback tells the controller that this invoice changed, sending the
        // InvoiceChanged message with the current model; Wait is passed as a method group.
        TagAttention = new DocumentTagAttentionViewModel(documentTagService, attentionNeededReasonService, tagAttentionController, navigationExplorer, viewParams);
        TagAttention.Initialize(() => Model, BusinessObjectType.Invoice,
            () => _tagAttentionController.NotifyModelChanged(OMS.Utils.Helpers.Messenger.EventMessageTypes.InvoiceChanged, Model), Wait);

        // TaxSelector receives this instance while construction is still running.
        _taxSelector = new OMS.Managers.Settings.Tax.TaxSelector(this, taxCodeSettingService);
        // SerialNumbers is built as the last step, wrapping SerialNumbersSource in the async
        // serial-number type.
        SerialNumbers = new OMS.Shared.Common.Primitives.Scalar.SerialNumbers.AsyncSerialNumbers(SerialNumbersSource);
    }

    /// <summary>
    /// An approved card charge changes what is paid on the invoice, so the totals are recalculated.
    /// </summary>
    private void OnChargePaymentApproved(object sender, OMS.Domain.Models.MerchantPayments.ChargePaymentApprovedEventArgs e)
    {
        UpdateTotal();
    }

    /// <summary>
    /// The landed-cost panel hands back the linked documents through ViewParams; the list is
    /// replaced, so the change is raised for bound views.
    /// </summary>
    private void OrderLandedCostLinkedDetailedPanelViewModel_Saved(object sender, EventArgs e)
    {
        // HasValue is checked first, so a panel that closes without an output parameter leaves the
        // current linked documents untouched instead of replacing them with nothing.
        if (ViewParams.HasValue<IList<OMS.Models.Shared.LandedCost.LandedCostOrderLinkedDocumentModel>>("OutputParameter"))
        {
            Model.LandedOrderLinkedToDocuments = ViewParams.Get<IList<OMS.Models.Shared.LandedCost.LandedCostOrderLinkedDocumentModel>>("OutputParameter");
            // The write goes to Model, so the change is raised on this view model's
            // LandedOrderLinkedToDocuments property so that bindings to it refresh.
            RaisePropertyChanged(() => LandedOrderLinkedToDocuments);
        }
    }

    #endregion
    
    #region Properties

    /// <summary>
    /// These three task commands are forwarded from the UserTasks helper built in the constructor;
    /// they are read on each access rather than created here.
    /// </summary>
    public MireDex.Client.Commands.SimpleAsyncDelegateCommand OpenTasksListCommand => UserTasks.OpenTasksListCommand;

    public MireDex.Client.Commands.SimpleAsyncDelegateCommand CompletedTasksListCommand => UserTasks.CompletedTasksListCommand;

    public MireDex.Client.Commands.DelegateCommand AddNewUserTaskCommand => UserTasks.AddNewUserTaskCommand;

    /// <summary>
    /// Enabled only through CanOpenFreightPanel, so it stays disabled while _companySettings is
    /// null or the freight flag is off.
    /// </summary>
    public MireDex.Client.Commands.SimpleAsyncDelegateCommand OpenFreightPanelCommand =>
        GetAsyncCommand(() => OpenFreightPanelCommand, OpenFreightPanel, CanOpenFreightPanel);

    /// <summary>
    /// Sorting takes a SortModel argument from the view, while the clear and toggle commands below
    /// take none.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand SortCommand =>
        GetCommand<MireDex.Client.Commands.DelegateCommand, SortModel>(() => SortCommand, SortItems);

    public MireDex.Client.Commands.DelegateCommand ClearSortingCommand =>
        GetCommand(() => ClearSortingCommand, ClearSorting);

    /// <summary>
    /// The toggle clears an active field sort, or applies the default field sort if none is active.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand ToggleItemFieldSortCommand =>
        GetCommand(() => ToggleItemFieldSortCommand, ToggleItemFieldSort);
    
    /// <summary>
    /// Rows flagged IsEmptyItem are dropped before reports see them: for example, three filled rows
    /// plus one empty entry row give a list of three item models.
    /// </summary>
    private IList<InvoiceItemModel> GetReportOrderItems() => OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

    /// <summary>
    /// Expenses is null-checked, so a report built before expenses exist gets an empty list;
    /// OrderItems is used without such a check.
    /// </summary>
    private IList<InvoiceItemModel> GetReportExpenses() => Expenses?.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList() ?? new List<InvoiceItemModel>();

    /// <summary>
    /// The save, quick-save, currency and email handlers give the manager the view model and the
    /// filtered lists; only the print handlers further down also pass the window.
    /// </summary>
    private Task SaveReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.SaveReport(this, GetReportOrderItems(), GetReportExpenses());

    private Task SaveReportWithSortedItems(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.SaveReportWithSortedItems(this, GetReportOrderItems(), GetReportExpenses());

    private Task QuickSaveReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.QuickSaveReport(this, GetReportOrderItems(), GetReportExpenses());

    private Task SaveCurrencyReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.SaveCurrencyReport(this, GetReportOrderItems(), GetReportExpenses());

    private Task EmailReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.EmailReport(this, GetReportOrderItems(), GetReportExpenses());

    private Task EmailCurrencyReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.EmailCurrencyReport(this, GetReportOrderItems(), GetReportExpenses());

    /// <summary>
    /// Print variants hand the window on to the manager along with the same filtered item and
    /// expense lists.
    /// </summary>
    private Task PrintReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.PrintReport(this, GetReportOrderItems(), GetReportExpenses(), window);

    private Task PrintWithSortedItemsReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.PrintWithSortedItemsReport(this, GetReportOrderItems(), GetReportExpenses(), window);

    private Task QuickPrintReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.QuickPrintReport(this, GetReportOrderItems(), GetReportExpenses(), window);

    private Task PrintCurrencyReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.PrintCurrencyReport(this, GetReportOrderItems(), GetReportExpenses(), window);

    /// <summary>
    /// Unlike the other report handlers, the packing slip gets only this view model, not the
    /// filtered item and expense lists.
    /// </summary>
    private Task PrintPackingSlipReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _invoiceReportsManager.PrintPackingSlipReport(this);

    /// <summary>
    /// Spec sheets go to their own print service, keyed by the invoice Id and the Invoice object
    /// type; the save variant also passes Number, and the print variant does not.
    /// </summary>
    private Task SaveSpecSheetReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _specSheetPrintService.SaveMergedReport(window,
            new OMS.Models.Shared.Reports.SpecSheetReportModel { OrderId = Id, OrderType = BusinessObjectType.Invoice }, Number);

    private Task PrintSpecSheetReport(OMS.View.Core.UserControls.Base.BaseChildControl window) =>
        _specSheetPrintService.PrintMergedReport(window,
            new OMS.Models.Shared.Reports.SpecSheetReportModel { OrderId = Id, OrderType = BusinessObjectType.Invoice });

    /// <summary>
    /// The freight panel is offered only when the company settings enable it for invoices.
    /// </summary>
    private bool CanOpenFreightPanel() => _companySettings?.EnableInvoiceFreightPanel == true;

    /// <summary>
    /// Id is nullable here (the proforma command checks Id.HasValue), and it is passed on to the
    /// freight panel unchecked.
    /// </summary>
    private Task OpenFreightPanel() => FreightPanel.ShowAsync(Id);

    private void ToggleItemFieldSort()
    {
        // A second toggle while a field sort is active clears it and stops, so the command
        // switches between sorted and unsorted.
        if (IsSortedByField)
        {
            ClearSorting();
            return;
        }

        // Sorting is refused while any row is a group header, because sorting would pull the
        // headers away from their rows; the user sees a warning and the order is left unchanged.
        if (OrderItems.Any(x => x is IGroupHeaderItem))
        {
            _messageDialog.Show(Resources.Dictionary.m_CantSortWithGroupItems, MessageType.Warning);
            return;
        }

        // With no sort active and no group headers, the list is sorted by DefaultItemSortField.
        ApplyItemFieldSort(DefaultItemSortField);
    }

    /// <summary>
    /// Recalculation is offered only for an invoice that already has an Id and is of type Draft; an
    /// unsaved draft or any other invoice type keeps the command disabled.
    /// </summary>
    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> RecalculateProformaInvoiceCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => RecalculateProformaInvoiceCommand, RecalculateProformaInvoice, _ => Id.HasValue && Type == InvoiceType.Draft);

    /// <summary>
    /// All report commands here share CanPrint as their can-execute check, except the two
    /// spec-sheet commands, which have none.
    /// </summary>
    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> SaveReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => SaveReportCommand, SaveReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> SaveReportWithSortedItemsCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => SaveReportWithSortedItemsCommand, SaveReportWithSortedItems, CanPrint);
    
    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> QuickSaveReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => QuickSaveReportCommand, QuickSaveReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> SaveCurrencyReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => SaveCurrencyReportCommand, SaveCurrencyReport, CanPrint);

    /// <summary>
    /// No can-execute predicate is given, so this command does not depend on CanPrint.
    /// </summary>
    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>
        SaveSpecSheetReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => SaveSpecSheetReportCommand, SaveSpecSheetReport);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>
        EmailReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => EmailReportCommand, EmailReport, CanPrint);

    /// <summary>
    /// A payment link can only be generated once a customer is selected; with SelectedCustomer null
    /// the command is disabled.
    /// </summary>
    public MireDex.Client.Commands.SimpleAsyncDelegateCommand
        GeneratePaymentLinkCommand =>
        GetAsyncCommand(() => GeneratePaymentLinkCommand, GeneratePaymentLink, () => SelectedCustomer != null);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>
        EmailCurrencyReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => EmailCurrencyReportCommand, EmailCurrencyReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> PrintReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => PrintReportCommand, PrintReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> PrintWithSortedItemsReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => PrintWithSortedItemsReportCommand, PrintWithSortedItemsReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> QuickPrintReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => QuickPrintReportCommand, QuickPrintReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl> PrintCurrencyReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => PrintCurrencyReportCommand, PrintCurrencyReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>
        PrintPackingSlipReportCommand => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => PrintPackingSlipReportCommand, PrintPackingSlipReport, CanPrint);

    public MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>
        PrintSpecSheetReportCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<OMS.View.Core.UserControls.Base.BaseChildControl>, OMS.View.Core.UserControls.Base.BaseChildControl>(() => PrintSpecSheetReportCommand, PrintSpecSheetReport);

    /// <summary>
    /// Creating a sale order from this invoice is gated by CanCreateSaleOrder.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand CreateSaleOrderCommand => GetCommand(() => CreateSaleOrderCommand,
        CreateSaleOrder, CanCreateSaleOrder);
    
    /// <summary>
    /// The tax-item and customer search commands take a SearchFilterModel from the view and run
    /// asynchronously.
    /// </summary>
    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchTaxItemsByNameCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchTaxItemsByNameCommand, SearchTaxItemsByName);

    /// <summary>
    /// Linking the description to the customer is gated by CanLinkToCustomer.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand LinkDescriptionToCustomerCommand =>
        GetCommand(() => LinkDescriptionToCustomerCommand, LinkDescriptionToCustomer, CanLinkToCustomer);

    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    /// <summary>
    /// Adding a customer takes a string argument from the view and has no can-execute check.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand AddNewCustomerCommand =>
        GetCommand<MireDex.Client.Commands.DelegateCommand, string>(() => AddNewCustomerCommand, AddNewCustomer);
    
    public MireDex.Client.Commands.DelegateCommand ShowCustomerQuickViewCommand =>
        GetCommand(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);
    
    /// <summary>
    /// The item quick view receives a nullable long, so the view may pass null.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand OpenItemQuickViewCommand =>
    GetCommand<MireDex.Client.Commands.DelegateCommand, long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);
    
    #region Documents panel section

    /// <summary>
    /// Opening the customer's transactions is gated by CanOpenCustomerTransactions.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand OpenCustomerTransactionsCommand =>
        GetCommand(() => OpenCustomerTransactionsCommand, OpenCustomerTransactions, CanOpenCustomerTransactions);

    #endregion
    
    #region Order Items section

    /// <summary>
    /// Item and expense deletion are separate commands, each with its own can-execute check, so one
    /// grid's state never enables the other's delete.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand DeleteItemCommand => GetCommand(() => DeleteItemCommand, DeleteItem,
        CanDeleteItem);

    public MireDex.Client.Commands.DelegateCommand DeleteExpenseCommand => GetCommand(() => DeleteExpenseCommand,
        DeleteExpense, CanDeleteExpense);

    /// <summary>
    /// Select-all for items and for expenses are separate commands with no parameter and no
    /// can-execute check.
    /// </summary>
    public MireDex.Client.Commands.DelegateCommand SelectAllCommand => GetCommand(() => SelectAllCommand, SelectAll);

    public MireDex.Client.Commands.DelegateCommand SelectAllExpensesCommand => GetCommand(() => SelectAllExpensesCommand, SelectAllExpenses);

    #endregion
    #endregion
}
