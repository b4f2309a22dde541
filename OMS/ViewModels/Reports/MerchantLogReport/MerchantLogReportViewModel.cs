/*
 * Drives a filterable, paged report of merchant transaction logs. Filter inputs live in bindable
 * properties and are copied into `Filter` by `ApplySearchParams`; each result row is wrapped in an
 * item view model whose `Selected` flag drives the commands. Selected logs can be turned into
 * receive payments or refund checks, have their card types restored, or be passed to the deposit
 * screen. Three detail panels share one area: showing one hides the other two.
 * `InitializeInternal` fills the lookup lists and sets the default status filter, and
 * `DestroyInternal` tears the panels down.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Payment;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Invoice.BulkPayments.DetailedPanels;
using OMS.ViewModels.Reports.MerchantLogReport.DetailedPanels;
using OMS.ViewModels.SaleOrder.QuickView;
using System.Collections.ObjectModel;
using OMS.ViewModels.Core.Base;
using Microsoft.Win32;
using System.IO;
using OMS.ViewModels.Core.Locators;
using MessageBox = System.Windows.MessageBox;
using MerchantPaymentTypeEnum = OMS.Models.Shared.Payment.Merchant.Enums.MerchantPaymentType;

namespace OMS.ViewModels.Reports.MerchantLogReport;

public class MerchantLogReportViewModel : ListViewModel<MerchantLogReportListItemDto, MerchantLogReportFilter, MerchantLogReportItemViewModel>
{
    /// <summary>
    /// Cached result of `SelectionChanged`: true when every item is selected, which also holds when
    /// `Items` is empty because `All` on an empty sequence returns true. Exposed read-only through
    /// `SelectAll` and passed to the export call.
    /// </summary>
    private bool _selectAll;
    private decimal _totalAmount;
    private bool _noPayment;
    private string? _paymentNumber;
    private string? _nameOnCard;
    private string? _maskedCreditCardNumber;
    private decimal? _amountFrom;
    private decimal? _amountTo;

    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableCollection<MerchantTransactionStatus> _merchantPaymentStatuses;
    private ObservableCollection<MerchantTransactionStatus> _selectedMerchantPaymentStatuses;
    private MerchantPaymentType? _merchantPaymentType;
    private List<MerchantPaymentType> _merchantPaymentTypes;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

    private readonly ReportDataSourceService _service;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly CustomerService _customerService;
    private readonly MerchantPaymentService _merchantPaymentService;
    private readonly WarehouseService _warehouseService;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly NavigationExplorer _explorer;
    private bool _noneCardType;

    /// <summary>
    /// Stores the services and takes the injected date-range filter and panel view models as they
    /// are, without creating its own.
    /// </summary>
    public MerchantLogReportViewModel(ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        ListFilterDateRangeRequiredViewModel listFilterDateRange,
        ColumnSelectorViewModel columnSelector,
        DialogHelper dialogHelper,
        ITransactionNavigationHelper transactionNavigationHelper,
        CustomerService customerService,
        RequestResponseDetailedPanelViewModel requestResponseDetailedPanel,
        MerchantPaymentService merchantPaymentService,
        WarehouseService warehouseService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
        InvoiceBulkPaymentQuickViewDetailedPanelViewModel invoiceBulkPaymentQuickViewDetailedPanelViewModel,
        NavigationExplorer explorer) : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _customerService = customerService;
        _merchantPaymentService = merchantPaymentService;
        _warehouseService = warehouseService;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _explorer = explorer;

        ListFilterDateRange = listFilterDateRange;
        // The date-range child gets this view model as its parent, and its validation is turned
        // off for this report.
        ListFilterDateRange.ParentViewModel = this;
        ListFilterDateRange.DisabledValidation = true;
        ColumnSelector = columnSelector;
        RequestResponseDetailedPanel = requestResponseDetailedPanel;
        SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
        InvoiceBulkPaymentQuickViewDetailedPanel = invoiceBulkPaymentQuickViewDetailedPanelViewModel;
    }

    /// <summary>
    /// Selection changes call `RaiseCanExecuteChanged` in `SelectionChanged`, so the `Can*`
    /// predicates of these commands are re-read whenever a row is ticked.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

    public SimpleAsyncDelegateCommand CreatePaymentCommand => GetAsyncCommand(() => CreatePaymentCommand, CreatePaymentAsync, CanCreatePayment);

    public SimpleAsyncDelegateCommand RestoreCardTypeCommand => GetAsyncCommand(() => RestoreCardTypeCommand, RestoreCardType, CanRestoreCardType);

    public AsyncDelegateCommand<MerchantLogReportListItemDto> ShowQuickViewCommand => GetAsyncCommand(() => ShowQuickViewCommand, ShowQuickView);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public DelegateCommand ShowSaleOrderQuickViewCommand => GetCommand(() => ShowSaleOrderQuickViewCommand, ShowSaleOrderQuickView);

    public DelegateCommand MakeDepositCommand => GetCommand(() => MakeDepositCommand, MakeDeposit, CanMakeDeposit);

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
    public RequestResponseDetailedPanelViewModel RequestResponseDetailedPanel { get; }
    public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }
    public InvoiceBulkPaymentQuickViewDetailedPanelViewModel InvoiceBulkPaymentQuickViewDetailedPanel { get; set; }

    public override bool AutoLoadOnInit => false;
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers)); } }
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); } }
    public ObservableCollection<MerchantTransactionStatus> MerchantPaymentStatuses { get => _merchantPaymentStatuses; set { _merchantPaymentStatuses = value; RaisePropertyChanged(nameof(MerchantPaymentStatuses)); } }
    public ObservableCollection<MerchantTransactionStatus> SelectedMerchantPaymentStatuses { get => _selectedMerchantPaymentStatuses; set { _selectedMerchantPaymentStatuses = value; RaisePropertyChanged(nameof(SelectedMerchantPaymentStatuses)); } }
    public MerchantPaymentType? MerchantPaymentType { get => _merchantPaymentType; set { _merchantPaymentType = value; RaisePropertyChanged(nameof(MerchantPaymentType)); } }
    public List<MerchantPaymentType> MerchantPaymentTypes { get => _merchantPaymentTypes; set { _merchantPaymentTypes = value; RaisePropertyChanged(nameof(MerchantPaymentTypes)); } }

    public bool SelectAll => _selectAll;
    public bool NoPayment { get => _noPayment; set { _noPayment = value; RaisePropertyChanged(nameof(NoPayment)); } }
    public bool NoneCardType { get => _noneCardType; set { _noneCardType = value; RaisePropertyChanged(nameof(NoneCardType)); } }
    public string? PaymentNumber { get => _paymentNumber; set { _paymentNumber = value; RaisePropertyChanged(nameof(PaymentNumber)); } }
    public string? NameOnCard { get => _nameOnCard; set { _nameOnCard = value; RaisePropertyChanged(nameof(NameOnCard)); } }
    public string? MaskedCreditCardNumber { get => _maskedCreditCardNumber; set { _maskedCreditCardNumber = value; RaisePropertyChanged(nameof(MaskedCreditCardNumber)); } }

    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses)); } }
    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(nameof(SelectedWarehouses)); } }

    public decimal? AmountFrom { get => _amountFrom; set { _amountFrom = value; RaisePropertyChanged(nameof(AmountFrom)); } }

    public decimal? AmountTo { get => _amountTo; set { _amountTo = value; RaisePropertyChanged(nameof(AmountTo)); } }
    public decimal TotalAmount { get => _totalAmount; set { _totalAmount = value; RaisePropertyChanged(nameof(TotalAmount)); } }

    /// <summary>
    /// Initializes the date range before the base, so its range exists when the base initialization
    /// runs. `NoItems` is set from whatever `Items` holds at that point.
    /// </summary>
    public override async Task Initialize()
    {
        await ListFilterDateRange.Initialize();
        NoItems = Items.Count == 0;
        await base.Initialize();
    }

    /// <summary>
    /// Recomputes the select-all flag from the rows, then refreshes command availability.
    /// `CanCreatePayment`, `CanRestoreCardType` and `CanMakeDeposit` all depend on `Selected`, so
    /// they must be re-evaluated after any change.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    private void ShowInformationExportMessage()
    {
        _dialogHelper.ShowDialogExport();
    }

    /// <summary>
    /// Logs the failure and shows its message.
    /// </summary>
    private void HandleException(Exception ex)
    {
        NLog.LogManager.GetCurrentClassLogger().Error(ex);
        _dialogHelper.ShowException(ex);
    }

    /// <summary>
    /// Asks for a target path first, and a cancelled dialog returns before anything is fetched. It
    /// uses `Filter` as it stands and does not call `ApplySearchParams`, so unapplied edits in the
    /// filter inputs are not reflected.
    /// </summary>
    private async Task ExportExcelAsync()
    {
        var dialog = new SaveFileDialog
        {
            DefaultExt = "*.xlsx",
            FileName = $"Merhcnant log reprot - {DateTime.Today:yyyy-MM-dd}",
            Filter = "Excel (.xlsx)|*.xlsx"
        };

        if (dialog.ShowDialog() is false)
        {
            return;
        }

        await using var stream = await _service.LoadMerchatnLogReportAsync(Filter, _selectAll);

        // `FileMode.Create` overwrites an existing file at the chosen path. Both streams are
        // disposed when the method ends, after the information dialog has been shown.
        await using var sr = new FileStream(dialog.FileName, FileMode.Create);

        await stream.CopyToAsync(sr);

        ShowInformationExportMessage();
    }

    /// <summary>
    /// Refund logs open the full payment transaction through the navigation helper. Other logs show
    /// the bulk-payment quick view for `PaymentId` and hide the other two panels. The method always
    /// returns true.
    /// </summary>
    private async Task<bool> ShowQuickView(MerchantLogReportListItemDto model)
    {
        if (model.MerchantPaymentType == MerchantPaymentTypeEnum.Refund)
        {
            await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, model.PaymentId);
        }
        else
        {
            InvoiceBulkPaymentQuickViewDetailedPanel.Show(model.PaymentId);
            SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
            RequestResponseDetailedPanel.IsVisiblePanel = false;
        }

        return true;
    }

    /// <summary>
    /// Pages customer search results: `Skip == 0` starts a new search and replaces the collection,
    /// while a later page is appended. The return value reports whether this page had any results,
    /// so a caller can tell when paging has run out.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter, true);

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

    /// <summary>
    /// The busy state is cleared and the list reloaded in `finally`, even on failure. Exceptions
    /// are not caught here, so they surface after the refresh.
    /// </summary>
    private async Task CreatePaymentAsync()
    {
        Wait();

        try
        {
            // Snapshots the selected DTOs so that later refreshes do not change the set being
            // processed. Logs whose `MerchantPaymentType` is neither Payment nor Refund are
            // ignored.
            var logs = Items.Where(x => x.Selected).Select(x => x.Model).ToList();

            foreach (var log in logs.Where(x => x.MerchantPaymentType == MerchantPaymentTypeEnum.Payment))
            {
                // Only payment logs with no payment yet and a stored request are processed. The
                // save model is rebuilt from the logged request JSON, then the transaction id,
                // date and warehouse are overwritten from the log itself.
                if (log.PaymentId is null && !string.IsNullOrEmpty(log.RequestJson))
                {
                    var model = JsonConvert.DeserializeObject<MerchantPaymentSaveModel>(log.RequestJson)!;

                    model.MerchantTransactionId = log.MerchantTransactionId;
                    model.CreateDate = log.CreateDate;
                    model.WarehouseId = log.StoreId;

                    // For Sale logs, the logged response is parsed into the device result. If the
                    // request carried no card but the result names a card type, that name is
                    // parsed into `CreditCardTypes`. A name that does not parse leaves
                    // `CreditCard` null.
                    if (log.Type == MerchantTransactionProcessingType.Sale)
                    {
                        if (!string.IsNullOrEmpty(log.ResponseJson))
                        {
                            model.DeviceOperationResult = JsonConvert
                                .DeserializeObject<MerchantOperationResult<CustomerCreditCardDto>>(log.ResponseJson);

                            if (model.CreditCard == null && model.DeviceOperationResult?.CardType is { } cardType)
                            {
                                CreditCardTypes? creditCardType = cardType.ParseCreditCardTypeByName();

                                if (creditCardType.HasValue)
                                {
                                    model.CreditCard = new CustomerCreditCardDto
                                    {
                                        CreditCardType = creditCardType.Value
                                    };
                                }
                            }
                        }
                    }

                    // Payments are posted one at a time. A failure stops the loop, and payments
                    // already created stay created.
                    await _merchantPaymentService.CreateReceivePaymentAsync(model);
                }
            }

            // Refund logs without a payment are sent together in one call, which happens even when
            // the list is empty. Each such log is expected to have an `Id`; a null `Id` throws
            // before the call.
            var paymentForRefundChecks = logs.Where(x => x.MerchantPaymentType == MerchantPaymentTypeEnum.Refund && x.PaymentId is null)
                .ToList();

            await _merchantPaymentService.CreateCheckRefundByLog(paymentForRefundChecks.Select(x => x.Id!.Value).ToList());
        }
        finally
        {
            Wait(false);
            await RefreshData();
        }
    }

    /// <summary>
    /// Enabled only when at least one row is selected and no selected row already has a payment.
    /// For example, selecting two logs where one has `PaymentId` 15 disables it.
    /// </summary>
    private bool CanCreatePayment()
    {
        var hasSelectedItems = Items.Any(x => x.Selected);
        var hasCreatedPayment = Items.Any(x => x.Selected && x.Model.PaymentId.HasValue);

        return hasSelectedItems && !hasCreatedPayment;
    }

    /// <summary>
    /// Wraps each DTO in a newly resolved item view model that points back to this parent. A null
    /// input yields null. `Select` is deferred, so items are resolved only when the result is
    /// enumerated.
    /// </summary>
    protected override IEnumerable<MerchantLogReportItemViewModel> MapSearchResultToItems(IEnumerable<MerchantLogReportListItemDto>? items)
    {
        return items?
            .Select(x =>
            {
                var item = DependencyContainer.Resolve<MerchantLogReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
    }

    /// <summary>
    /// Copies the UI inputs into `Filter` after the base has applied its own parameters. Warehouses
    /// without an `Id` are dropped, and a null selection gives a null id list. The column selector
    /// is refreshed afterwards.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.NoPayment = NoPayment;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.PaymentNumber = PaymentNumber;
        Filter.MerchantType = MerchantPaymentType;
        Filter.MerchantStatuses = SelectedMerchantPaymentStatuses;
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.NameOnCard = NameOnCard;
        Filter.MaskedCreditCardNumber = MaskedCreditCardNumber;
        Filter.AmountFrom = AmountFrom;
        Filter.AmountTo = AmountTo;
        Filter.NoneCardType = NoneCardType;

        ColumnSelector.Refresh();
    }

    /// <summary>
    /// Restores the defaults, including the status filter set back to Approved only, matching
    /// `InitializeInternal`. Clears the select-all flag and notifies the view before reloading.
    /// </summary>
    protected override async Task ClearFilter()
    {
        ListFilterDateRange.Clear();
        NoPayment = false;
        PaymentNumber = null;
        NameOnCard = null;
        MaskedCreditCardNumber = null;
        SelectedCustomer = null;
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        MerchantPaymentType = null;
        AmountFrom = null;
        AmountTo = null;
        SelectedMerchantPaymentStatuses = new ObservableCollection<MerchantTransactionStatus>(new List<MerchantTransactionStatus> { MerchantTransactionStatus.Approved });
        NoneCardType = false;
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));

        await RefreshData();
    }

    /// <summary>
    /// Loads the total through a separate call from the list. A null response leaves the previous
    /// `TotalAmount` in place.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var countersResponse = await _service.LoadMerchantLogReportTotalAsync(Filter);

        if (countersResponse is null)
            return;

        TotalAmount = countersResponse.TotalAmount;
    }

    /// <summary>
    /// Builds one selector item per header name, in the order listed, and hands them to the column
    /// selector together with the "MerchantLogReportColumns" key string.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var columnNames = new[]
        {
            "Customer Name",
            "Payment #",
            "Payment Type",
            "Create Date",
            "Auth Code",
            "Merchant Transaction",
            "Type",
            "Amount",
            "Merchant Status",
            "Memo",
            "Source SO#",
            "Store",
            "Name on Card",
            "Masked Credit Card #",
            "Card Type",
            "View Details link"
        };

        var columns = new List<ColumnSelectorItemViewModel>();

        foreach (var columnName in columnNames)
        {
            var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(columnName);
            columns.Add(column);
        }

        return await ColumnSelector.Init(columns, "MerchantLogReportColumns", true);
    }

    /// <summary>
    /// The two quick-view panels are initialized before the base. Afterwards every transaction
    /// status is offered with Approved preselected, every payment type is listed, and warehouses
    /// are loaded from the service.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await SaleOrderQuickViewDetailedPanel.Initialize();
        await InvoiceBulkPaymentQuickViewDetailedPanel.Initialize();

        await base.InitializeInternal();

        var merchantPaymentStatuses = Enum.GetValues<MerchantTransactionStatus>().ToList();
        MerchantPaymentStatuses = new ObservableCollection<MerchantTransactionStatus>(merchantPaymentStatuses);
        SelectedMerchantPaymentStatuses = new ObservableCollection<MerchantTransactionStatus>(new List<MerchantTransactionStatus> { MerchantTransactionStatus.Approved });

        MerchantPaymentTypes = Enum.GetValues<MerchantPaymentType>().ToList();

        var warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        return true;
    }

    /// <summary>
    /// Runs the base teardown first, then releases the date range and destroys both quick-view
    /// panels. Nulling the panels makes the null checks skip them if teardown runs again.
    /// `RequestResponseDetailedPanel` is get-only and is left as is.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ListFilterDateRange = null;

        if (SaleOrderQuickViewDetailedPanel != null)
        {
            SaleOrderQuickViewDetailedPanel.Destroy();
            SaleOrderQuickViewDetailedPanel = null;
        }

        if (InvoiceBulkPaymentQuickViewDetailedPanel != null)
        {
            InvoiceBulkPaymentQuickViewDetailedPanel.Destroy();
            InvoiceBulkPaymentQuickViewDetailedPanel = null;
        }
    }

    /// <summary>
    /// Unlike `CreatePaymentAsync`, failures are caught, logged and shown here, and the list is not
    /// refreshed afterwards. Each selected row supplies its `Id` and merchant transaction id; a
    /// null `Id` throws inside the `try` and reaches `HandleException`.
    /// </summary>
    private async Task RestoreCardType()
    {
        try
        {
            Wait();

            var logs = Items.Where(x => x.Selected);

            var models = logs.Select(l => new MerchantLogReportRestoreCardTypeModel(l.Id!.Value, l.Model.MerchantTransactionId!))
                .ToList();

            await _merchantPaymentService.RestoreCardTypes(models);
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            Wait(false);
        }
    }

    private bool CanRestoreCardType()
    {
        return Items.Any(x => x.Selected);
    }

    /// <summary>
    /// A null sale-order id does nothing. Otherwise the sale-order panel is shown and the other two
    /// are hidden.
    /// </summary>
    private void ShowSaleOrderQuickView(long? saleOrderId)
    {
        if (!saleOrderId.HasValue)
            return;

        SaleOrderQuickViewDetailedPanel.Show(saleOrderId);
        RequestResponseDetailedPanel.IsVisiblePanel = false;
        InvoiceBulkPaymentQuickViewDetailedPanel.IsVisiblePanel = false;
    }

    /// <summary>
    /// Converts selected rows that have a payment into id, number and customer-name entries. These
    /// are stored in `ViewParams` under "OrderIds" only when there is at least one. The deposit
    /// editor opens either way.
    /// </summary>
    private void MakeDeposit()
    {
        var selectedPaymentIds = Items.Where(x => x.Selected && x.Model.PaymentId.HasValue)
            .Select(x => new NameDescriptionDto
            {
                Id = x.Model.PaymentId!.Value,
                Name = x.Model.PaymentNumber,
                Description = x.Model.CustomerName
            })
            .ToList();

        if (selectedPaymentIds.Any())
        {
            ViewParams["OrderIds"] = selectedPaymentIds;
        }

        _explorer.ShowMakeDepositEdit();
    }

    /// <summary>
    /// Requires at least one selected row with a payment, whereas `CanCreatePayment` requires that
    /// none have one. A mixed selection therefore enables deposit but not payment creation.
    /// </summary>
    private bool CanMakeDeposit()
    {
        return Items.Any(x => x.Selected && x.Model.PaymentId.HasValue);
    }
}
