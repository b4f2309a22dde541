/*
 * Drives the point-of-sale order list: it turns the filter fields into a search filter, loads
 * rows, and runs actions on the ticked rows (or the focused row when none is ticked), such as
 * delete, process, print, email, tag, copy and ship. ApplySearchParams copies the filter fields
 * into Filter before each search, and UpdateDateRange keeps the date range in step with the
 * number, card and customer fields. Actions bracket their server calls with Wait() and Wait(false)
 * in a finally block and usually reload the list with RefreshData afterwards. Shipping uses the
 * injected payment panel, which is bound back to this view model, to take payment for any open
 * balance before the order ships. The parent point-of-sale view model is held weakly and opens
 * orders, shows quick views and owns the busy state during shipping.
 */
using DevExpress.Xpf.Printing;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Domain.Enums.Orders;
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.PointOfSale;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Schedule.Shipping;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Resources;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.UserControls.Orders.SaleOrder.PointOfSale;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleOrdersListViewModel : ListViewModel<SaleOrderListItemModel, PointOfSaleFilter, PointOfSaleListItemViewModel>, ICustomerPaymentBasedViewModel
{
    /// <summary>
    /// The same service instance is passed to the base list view model, so searches and this list's
    /// own delete, process, copy, ship and walk-in checks go through one object.
    /// </summary>
    private readonly SaleOrderService _saleOrderService;
    private readonly SaleOrderItemService _saleOrderItemService;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly DialogHelper _dialogHelper;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UserSettings _userSettings;
    private readonly PointOfSalePrintManager _pointOfSalePrintManager;
    private readonly SecurityManager _securityManager;
    private readonly PickOrderPrintService _pickOrderPrintService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly ShipOrderPrintService _shipOrderPrintService;
    private readonly CustomerCreditService _customerCreditService;
    private readonly CustomerCreditPrintService _customerCreditPrintService;
    private readonly PaymentsPrintService _paymentsPrintService;
    private readonly LabelPrintProvider _labelPrintProvider;
    private readonly LabelService _labelService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly ShippingScheduleService _shippingScheduleService;
    private readonly HotKeysService _hotKeysService;
    private readonly ShipOrderService _shipOrderService;
    private readonly HoldOrderManager _holdOrderManager;
    /// <summary>
    /// Held through a weak reference, so ParentViewModel returns null once the parent is gone or
    /// before it is set; some callers check for null and others dereference it directly.
    /// </summary>
    private WeakReferenceEx<PointOfSaleGeneralViewModel> _parentViewModel;
    private bool _selectAll;
    private string _title;
    private string _number;
    private SetFocusModel _isNumberFieldFocused;
    /// <summary>
    /// Starts true, and ClearFilter sets it back to true.
    /// </summary>
    private bool _showClosed = true;
    /// <summary>
    /// Show_all is the starting choice; in the Unapproved tab SetBucketAndStatus expands it into
    /// every concrete status.
    /// </summary>
    private SaleOrderStatus _selectedSaleOrderStatus = SaleOrderStatus.Show_all;
    private bool _isShowClosedVisible;
    private IList<SaleOrderBucket> _bucket;
    private IList<SaleOrderStatus> _status;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    /// <summary>
    /// Set only by UpdateDateRange or by the view; ApplySearchParams sends its start and end dates
    /// only when it is not empty.
    /// </summary>
    private OMS.Shared.Common.DateRange.DateRange _orderDateRange;
    private string _creditCard;
    private string _customerPO;
    private ObservableCollection<LabelDto> _labels;
    private List<LabelDto> _selectedLabels;
    /// <summary>
    /// Captured once in InitializeInternal and read later by the Tag column's visibility predicate.
    /// </summary>
    private IList<UserRoles> _userRoles;
    /// <summary>
    /// When true, searches sort by order date instead of processing date and the Finished On column
    /// is hidden.
    /// </summary>
    private bool _loadOnlyDraftOrders;

    /// <summary>
    /// Stores every service and wires up the shared payment panel; no data is loaded here, as
    /// loading happens in InitializeInternal.
    /// </summary>
    public PointOfSaleOrdersListViewModel(
        ViewParams viewParams,
        SaleOrderService service,
        NavigationManager navigationManager,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        WarehouseService warehouseService,
        CustomerService customerService,
        SaleOrderPrintService saleOrderPrintService,
        DialogHelper dialogHelper,
        PrinterSettingManager printerSettingManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        NavigationExplorer navigationExplorer,
        IPaymentPanelViewModel paymentPanelViewModel,
        MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider,
        UserSettings userSettings,
        PointOfSalePrintManager pointOfSalePrintManager,
        SecurityManager securityManager,
        PickOrderPrintService pickOrderPrintService,
        InvoicePrintService invoicePrintService,
        ShipOrderPrintService shipOrderPrintService,
        CustomerCreditService customerCreditService,
        CustomerCreditPrintService customerCreditPrintService,
        PaymentsPrintService paymentsPrintService,
        LabelPrintProvider labelPrintProvider,
        LabelService labelService,
        WebPortalNavigationHelper webPortalNavigationHelper,
        ShippingScheduleService shippingScheduleService,
        HotKeysService hotKeysService,
        SaleOrderItemService saleOrderItemService,
        ShipOrderService shipOrderService,
        HoldOrderManager holdOrderManager) : base(viewParams, service, navigationManager, messenger)
    {
        // The column selector is filled later by InitColumnPicker.
        ColumnSelector = columnSelector;
        _saleOrderService = service;
        _warehouseService = warehouseService;
        _customerService = customerService;
        _saleOrderPrintService = saleOrderPrintService;
        _dialogHelper = dialogHelper;
        _printerSettingManager = printerSettingManager;
        _transactionNavigationHelper = transactionNavigationHelper;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _userSettings = userSettings;
        _pointOfSalePrintManager = pointOfSalePrintManager;
        _securityManager = securityManager;
        _pickOrderPrintService = pickOrderPrintService;
        _invoicePrintService = invoicePrintService;
        _shipOrderPrintService = shipOrderPrintService;
        _customerCreditService = customerCreditService;
        _customerCreditPrintService = customerCreditPrintService;
        _paymentsPrintService = paymentsPrintService;
        _labelPrintProvider = labelPrintProvider;
        _labelService = labelService;
        _webPortalNavigationHelper = webPortalNavigationHelper;
        _shippingScheduleService = shippingScheduleService;
        _hotKeysService = hotKeysService;
        _saleOrderItemService = saleOrderItemService;
        _shipOrderService = shipOrderService;
        _holdOrderManager = holdOrderManager;

        // The panel gets this view model as its parent, which implements
        // ICustomerPaymentBasedViewModel; ShipOrder later initializes and shows this same panel
        // instance.
        PaymentPanel = paymentPanelViewModel;
        PaymentPanel.ParentViewModel = this;
        PaymentPanel.IsPos = true;
        PaymentPanel.ShowClose = true;
    }

    /// <summary>
    /// Lookup search for the warehouse filter; SearchWarehouses replaces the list on the first page
    /// and appends on later pages.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SimpleAsyncDelegateCommand OpenEditReportDialogCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenEditReportDialogCommand, OpenEditReportDialog);

    public SimpleAsyncDelegateCommand BulkDeleteCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => BulkDeleteCommand, BulkDelete);

    /// <summary>
    /// Enabled only while a row is focused, even though the method also prints ticked rows.
    /// </summary>
    public SimpleAsyncDelegateCommand PrintReportsCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintReportsCommand, PrintReports, () => SelectedModel != null);

    public SimpleAsyncDelegateCommand ExportToExcelCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportToExcelCommand, ExportToExcel);

    /// <summary>
    /// CanConnectRoute decides whether the command is enabled, while ConnectRoute builds the
    /// document list with its own filter.
    /// </summary>
    public SimpleAsyncDelegateCommand ConnectRouteCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ConnectRouteCommand, ConnectRoute, CanConnectRoute);

    public SimpleAsyncDelegateCommand OpenExportPdfDialogCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenExportPdfDialogCommand, OpenExportPdfDialog);

    public SimpleAsyncDelegateCommand PrintReceiptCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintReceiptCommand, PrintReceipt);

    public SimpleAsyncDelegateCommand PrintTinyLabelCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintTinyLabelCommand, PrintTinyLabel);

    /// <summary>
    /// The command parameter is the window the label printing runs against, passed through to the
    /// print manager.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintGenericLabelCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintGenericLabelCommand, PrintGenericLabel);

    public AsyncDelegateCommand<BaseChildControl> PrintGiftReceiptCommand =>
        GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintGiftReceiptCommand, PrintGiftReceipt);

    /// <summary>
    /// The same command is registered for Ctrl+T in InitializeInternal.
    /// </summary>
    public DelegateCommand ApplyTagsCommand =>
        GetCommand<DelegateCommand>(() => ApplyTagsCommand, ApplyTags, CanApplyTags);

    public SimpleAsyncDelegateCommand EditNoteCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => EditNoteCommand, EditNote, () => SelectedModel != null);

    /// <summary>
    /// Unlike EditNoteCommand it has no can-execute guard; EditNote itself returns early when no
    /// row is focused.
    /// </summary>
    public SimpleAsyncDelegateCommand EditNoteFromListCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => EditNoteFromListCommand, EditNote);

    /// <summary>
    /// CanShipOrder decides from the focused row's bucket and the negative-inventory setting.
    /// </summary>
    public SimpleAsyncDelegateCommand ShipOrderCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShipOrderCommand, ShipOrder, CanShipOrder);

    public SimpleAsyncDelegateCommand CopySaleOrderCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CopySaleOrderCommand, CopySaleOrder);

    public DelegateCommand ShowQuickViewCommand =>
        GetCommand<DelegateCommand>(() => ShowQuickViewCommand, ShowQuickView);

    public DelegateCommand ShowCustomerQuickViewCommand =>
        GetCommand<DelegateCommand>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView);

    public SimpleAsyncDelegateCommand BulkProcessCommand =>
        GetAsyncCommand<SimpleAsyncDelegateCommand>(() => BulkProcessCommand, BulkProcess);

    /// <summary>
    /// Setting wraps the value in a new weak reference; getting returns null when the reference is
    /// unset or collected.
    /// </summary>
    public PointOfSaleGeneralViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleGeneralViewModel>(value);
    }

    public override string NoItemsMessage => OMS.Resources.Dictionary.l_ordersNotFound;

    /// <summary>
    /// Builds a new list on every read. Show_all is a sentinel for "every status", which
    /// SetBucketAndStatus filters out.
    /// </summary>
    public IList<SaleOrderStatus> AllSaleOrderStatuses => new List<SaleOrderStatus>
    {
        SaleOrderStatus.Show_all,
        SaleOrderStatus.Open,
        SaleOrderStatus.Committed,
        SaleOrderStatus.Shipped,
        SaleOrderStatus.Invoiced,
        SaleOrderStatus.Closed,
        SaleOrderStatus.Canceled,
        SaleOrderStatus.PartialShipped,
        SaleOrderStatus.PartiallyCommitted,
        SaleOrderStatus.PartiallyFulfilled
    };

    /// <summary>
    /// Filled from company settings in InitializeInternal; as a plain auto-property it needs the
    /// explicit RaisePropertyChanged that follows.
    /// </summary>
    public bool UseLabels { get; set; }

    /// <summary>
    /// Backed by the shared UserSettings object rather than a field, so the value lives on that
    /// settings object.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    public string Title { get => _title; set => SetProperty(() => Title, ref _title, value); }

    public bool IsShowClosedVisible { get => _isShowClosedVisible; set => SetProperty(() => IsShowClosedVisible, ref _isShowClosedVisible, value); }

    public bool LoadOnlyDraftOrders { get => _loadOnlyDraftOrders; set => SetProperty(() => LoadOnlyDraftOrders, ref _loadOnlyDraftOrders, value); }

    public IList<SaleOrderStatus> Status { get => _status; set => SetProperty(() => Status, ref _status, value); }

    public IList<SaleOrderBucket> Bucket { get => _bucket; set => SetProperty(() => Bucket, ref _bucket, value); }

    /// <summary>
    /// Typing a number updates the date range, because a number search is not limited by date.
    /// </summary>
    public string Number
    {
        get => _number;
        set
        {
            if (SetProperty(() => Number, ref _number, value))
            {
                // Runs only when SetProperty reports a real change, so assigning the same number
                // again leaves the date range alone.
                UpdateDateRange();
            }
        }
    }

    /// <summary>
    /// InitializeInternal and external refreshes assign a fresh SetFocusModel to ask the view to
    /// focus the number box.
    /// </summary>
    public SetFocusModel IsNumberFieldFocused { get => _isNumberFieldFocused; set => SetProperty(() => IsNumberFieldFocused, ref _isNumberFieldFocused, value); }

    public bool ShowClosed { get => _showClosed; set => SetProperty(() => ShowClosed, ref _showClosed, value); }

    public SaleOrderStatus SelectedSaleOrderStatus { get => _selectedSaleOrderStatus; set => SetProperty(() => SelectedSaleOrderStatus, ref _selectedSaleOrderStatus, value); }

    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

    public WarehouseDto SelectedWarehouse { get => _selectedWarehouse; set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value); }

    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }

    /// <summary>
    /// Choosing a customer updates the date range, because a customer search is not limited by date.
    /// </summary>
    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            if (SetProperty(() => SelectedCustomer, ref _selectedCustomer, value))
            {
                UpdateDateRange();
            }
        }
    }

    public OMS.Shared.Common.DateRange.DateRange OrderDateRange { get => _orderDateRange; set => SetProperty(() => OrderDateRange, ref _orderDateRange, value); }

    /// <summary>
    /// Typing a card number updates the date range, because a card search is not limited by date.
    /// </summary>
    public string CreditCard
    {
        get => _creditCard;
        set
        {
            if (SetProperty(() => CreditCard, ref _creditCard, value))
            {
                UpdateDateRange();
            }
        }
    }

    public string CustomerPO { get => _customerPO; set => SetProperty(() => CustomerPO, ref _customerPO, value); }

    public ObservableCollection<LabelDto> Labels { get => _labels; set => SetProperty(() => Labels, ref _labels, value); }

    public List<LabelDto> SelectedLabels { get => _selectedLabels; set => SetProperty(() => SelectedLabels, ref _selectedLabels, value); }

    /// <summary>
    /// Setting the header check box ticks or clears every loaded row.
    /// </summary>
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            // Returns when the value did not change, so the rows are not touched twice.
            if (!SetProperty(() => SelectAll, ref _selectAll, value))
            {
                return;
            }

            // Only rows already loaded in Items are ticked or cleared.
            foreach (PointOfSaleListItemViewModel item in Items)
            {
                item.SetSelection(value);
            }

            // Commands that depend on ticked rows, such as ConnectRouteCommand, are asked to
            // re-evaluate.
            RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Loaded from company settings; when true, CanShipOrder lets any shippable bucket ship, not
    /// just the committed ones.
    /// </summary>
    protected bool SupportNegativeInventory { get; set; }

    public void EditOrderFromQuickView()
    {
        // Goes through the same routing as editing from the list, so appointment orders open in
        // the point-of-sale screen.
        EditModel();
    }

    public void OpenDrawer()
    {
        // Forwards to the parent and does nothing when the parent is not available.
        ParentViewModel?.OpenDrawer(false, true, false);
    }

    public void ChangeIsSelectNumberFieldFocused(bool value)
    {
        // Writes the backing field directly, so no property change notification is raised for this
        // assignment.
        _isNumberFieldFocused = new SetFocusModel { Focus = value };
    }

    /// <summary>
    /// Deletes the ticked orders, or the focused one when none is ticked, after the user confirms.
    /// </summary>
    private async Task BulkDelete()
    {
        // Rows without an id are dropped; for example, three ticked rows where one has no id give
        // two ids.
        List<long> orderIds = GetSelectedItems().Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        if (orderIds.Count == 0)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.e_NoItemsSelected);
            return;
        }

        // The number of ids is placed into the confirmation text, and a negative answer stops
        // before any server call.
        string message = string.Format(OMS.Resources.Dictionary.m_AreYouSureYouWantToDeleteOrders, orderIds.Count);
        string caption = string.Format(OMS.Resources.Dictionary.t_AreYouSureYouWantTo, OMS.Resources.Dictionary.Delete);
        if (!await _messageDialog.ShowQuestionAsync(caption, message))
        {
            return;
        }

        try
        {
            Wait();
            // A new Guid is generated for each delete request as its action identifier.
            await _saleOrderService.BulkDeleteOrders(new BulkDeleteSaleOrdersModel { Ids = orderIds, ActionIdentifier = Guid.NewGuid() });
        }
        finally
        {
            Wait(false);
        }

        // Reached only when the delete did not throw, because an exception leaves after the
        // finally block clears the wait state.
        await RefreshData();
    }

    /// <summary>
    /// Exports the rows loaded in the list to an Excel file.
    /// </summary>
    private async Task ExportToExcel()
    {
        // Exports every loaded row's model, not just the ticked ones.
        await PosSaleOrdersExcelExporter.ExportAsync(Items.Select(x => x.Model), "PointOfSaleOrders", _dialogHelper);
    }

    /// <summary>
    /// Opens the web portal shipping route page preset with the ticked orders that can still ship.
    /// </summary>
    private Task ConnectRoute()
    {
        // Only ticked rows with an id count, and canceled or partially committed orders are left
        // out; there is no fallback to the focused row here.
        List<IdTypeModel> documents = Items
            .Where(x => x.Selected && x.Id.HasValue && x.Status != SaleOrderStatus.Canceled && x.Status != SaleOrderStatus.PartiallyCommitted)
            .Select(x => new IdTypeModel(x.Id!.Value, BusinessObjectType.SaleOrder))
            .ToList();

        // When no ticked row qualifies, nothing is opened and the command completes quietly.
        if (documents.Any())
        {
            _webPortalNavigationHelper.OpenConnectRoute(documents);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Label printing needs the full order (customer, notes, lines), which the list row lacks, so
    /// the focused order is loaded first. Null when no row is focused.
    /// </summary>
    private async Task<SaleOrderModel> LoadSelectedOrder()
    {
        // Returns null without touching the wait state when no row is focused or the focused row
        // has no id.
        if (SelectedModel?.Id == null)
        {
            return null;
        }

        try
        {
            Wait();
            // Returning from inside try still runs the finally block, so the wait state clears on
            // success and on failure.
            return await _saleOrderService.Get(SelectedModel.Id.Value);
        }
        finally
        {
            Wait(false);
        }
    }

    private async Task PrintTinyLabel()
    {
        // The property pattern skips printing when LoadSelectedOrder returned null.
        if (await LoadSelectedOrder() is { } model)
        {
            await _pointOfSalePrintManager.PrintTinyLabel(model);
        }
    }

    private async Task<bool> PrintGenericLabel(BaseChildControl window)
    {
        // Returns false when no order could be loaded and true after printing; this bool is the
        // command's result.
        if (await LoadSelectedOrder() is not { } model)
        {
            return false;
        }

        await _pointOfSalePrintManager.PrintGenericLabel(window, model);
        return true;
    }

    /// <summary>
    /// Copies the focused order on the server and opens the copy in the point-of-sale screen.
    /// </summary>
    private async Task CopySaleOrder()
    {
        // Shows a prompt to select an order when nothing usable is focused.
        if (SelectedModel?.Id == null)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_SelectSaleOrder);
            return;
        }

        long newOrderId;
        try
        {
            Wait();
            newOrderId = await _saleOrderService.GetNewCopySaleOrder(new InitNewCopySaleOrderCommandModel { SaleOrderId = SelectedModel.Id.Value });
        }
        finally
        {
            Wait(false);
        }

        // Only a positive id counts as a created copy, and it opens only when the parent view
        // model is still available.
        if (newOrderId > 0 && ParentViewModel != null)
        {
            await ParentViewModel.OpenOrder(newOrderId);
        }
    }

    /// <summary>
    /// Shows the focused order in the sale order quick view and hides the customer quick view, so
    /// only one quick view is open at a time.
    /// </summary>
    private void ShowQuickView()
    {
        // Needs both a parent and a focused row with an id; otherwise the call does nothing.
        if (ParentViewModel != null && SelectedModel?.Id != null)
        {
            ParentViewModel.SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
            ParentViewModel.CustomerQuickViewDetailedPanel.IsVisiblePanel = false;
        }
    }

    /// <summary>
    /// Processes the ticked orders, or the focused one when none is ticked, and reloads the list.
    /// </summary>
    private async Task BulkProcess()
    {
        // Uses the same ticked-or-focused rule as BulkDelete, but there is no confirmation step.
        List<long> orderIds = GetSelectedItems().Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        if (orderIds.Count == 0)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_SelectSaleOrder);
            return;
        }

        BulkProcessResult result;
        try
        {
            Wait();
            result = await _saleOrderService.BulkProcess(orderIds);
        }
        finally
        {
            Wait(false);
        }

        // A null result is reported as zero processed orders, and the list reloads either way.
        _messageDialog.Show(string.Format(OMS.Resources.Dictionary.l_OrdersProcessedTemplate, result?.ProcessedCount ?? 0));
        await RefreshData();
    }

    /// <summary>
    /// Prints the point-of-sale receipt, or the gift receipt, for the ticked orders, or the focused
    /// one when none is ticked.
    /// </summary>
    private async Task PrintReceiptInternal(bool isGiftReceipt)
    {
        // Uses the ticked-or-focused rule, and returns without any message when there is nothing
        // to print.
        List<long> orderIds = GetSelectedItems().Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        if (orderIds.Count == 0)
        {
            return;
        }

        try
        {
            Wait();
            // Prints one copy of the receipt type chosen by isGiftReceipt for all ids in one call.
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, orderIds, null, isGiftReceipt, 1, true);
        }
        finally
        {
            Wait(false);
        }
    }


    private async Task OpenEditReportDialog()
    {
        // Shows the placeholder PosWillBeImplementedSoonDialog under the edit-report title and
        // ignores its result.
        DialogControl<object> dialog = new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog));
        await dialog.ShowDialog<object>(null, OMS.Resources.Dictionary.t_EditReport);
    }

    protected override IEnumerable<PointOfSaleListItemViewModel> MapSearchResultToItems(
        IEnumerable<SaleOrderListItemModel> items)
    {
        // Each row view model is resolved from the container and given this list as its parent
        // plus its model; the projection is lazy, so this runs when the base enumerates it.
        return items.Select(x =>
        {
            PointOfSaleListItemViewModel item = DependencyContainer.Resolve<PointOfSaleListItemViewModel>();
            item.ParentViewModel = this;
            item.Model = x;
            return item;
        });
    }

    protected override void EditModel()
    {
        // Appointment orders open in the point-of-sale screen through the parent without awaiting;
        // every other type opens through transaction navigation.
        if (SelectedModel.SaleOrderType == SaleOrderType.Appointment)
        {
            ParentViewModel.OpenOrder(SelectedModel.Id!.Value).Forget();
        }
        else
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SelectedModel?.Id);
        }
    }

    private async Task PrintReports()
    {
        // Starts from ticked rows that have an id; the second Where filters on the same condition
        // and keeps the same rows.
        List<PointOfSaleListItemViewModel> selectedItems = Items.Where(x => x.Selected && x.Id.HasValue).ToList();
        IEnumerable<PointOfSaleListItemViewModel> selectedIdsModels = selectedItems.Where(x => x.Id.HasValue);
        List<long> selectedItemIds = selectedIdsModels.Select(x => x.Id!.Value).ToList();
        bool isShippedTabMenu = ParentViewModel.SelectedTab == PointOfSaleTabMenu.Shipped;
        // Adds the focused row when it is not already ticked; for example, with 10 and 11 ticked
        // and 12 focused, the ids become 10, 11 and 12, and with 11 focused they stay 10 and 11.
        if (SelectedModel?.Id.HasValue == true && selectedItemIds.All(x => x != SelectedModel.Id.Value))
        {
            selectedItems.Add(SelectedModel);
            selectedItemIds.Add(SelectedModel.Id.Value);
        }

        // Returns before Wait() when there is nothing to print, so no wait state is entered.
        if (!selectedItemIds.Any())
        {
            return;
        }

        Wait();
        try
        {
            // More than one id makes this a bulk print, which also turns off the email branch
            // below.
            bool isBulkPrint = selectedItemIds.Count > 1;
            PointOfSaleTransactionCompletedDialogResultModel dialogResult = null;
            int copiesCount = 1;
            // These flags tell the print-type dialog about the selection: ContainsReturn is true
            // if any row has a return, and FullReturn only if every row is a full return.
            ViewParams["ContainsReturn"] = selectedItems.Any((x) => x.ContainsReturn);
            ViewParams["FullReturn"] = selectedItems.All((x) => x.FullReturn);
            ViewParams["IsBulkPrint"] = isBulkPrint;

            DialogControl<object> dialog = new DialogControl<object>(typeof(PosPrintTypeSelectionDialog));
            // The dialog argument is true when the focused order's amount is negative.
            object result = await dialog.ShowDialog<object>(SelectedModel.Amount < 0, OMS.Resources.Dictionary.t_Print);

            if (result is PointOfSaleTransactionCompletedDialogResultModel resultModel)
            {
                dialogResult = resultModel;
                // A copies count of zero is treated as one copy.
                copiesCount = resultModel.CopiesCount == 0 ? 1 : resultModel.CopiesCount;
            }

            // Each print type chosen in the dialog is printed in turn, all at the same copies
            // count.
            if (dialogResult != null && dialogResult.ToPrint.Any())
            {
                if(dialogResult.ToPrint.Contains(OrderPrintDialogTypes.GiftReceipt))
                {
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, selectedItemIds, null, true, copiesCount, true);
                }

                if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.Receipt))
                {
                    await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, selectedItemIds, null, false, copiesCount, true);
                }
                if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.PickList))
                {
                    // Orders that are full returns are left out of pick lists, and the same rule
                    // applies to invoices and packing slips.
                    var notFullReturnSaleOrderIds = selectedItems.Where(x => !x.FullReturn && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                    await _pickOrderPrintService.PrintReportBySaleOrderIds(null, notFullReturnSaleOrderIds, copiesCount: copiesCount);
                }
                if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.OrderPdf))
                {
                    await _saleOrderPrintService.PrintReport(null, selectedItemIds, false, false, copiesCount, isShippedTabMenu);
                }
                if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.Invoice))
                {
                    var notFullReturnSaleOrderIds = selectedItems.Where(x => !x.FullReturn && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                    await _invoicePrintService.PrintInvoicesBySaleOrderIds(null, notFullReturnSaleOrderIds, false, copiesCount, isShippedTabMenu);
                }
                if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.PackingSlip))
                {
                    var notFullReturnSaleOrderIds = selectedItems.Where(x => !x.FullReturn && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                    await _shipOrderPrintService.PrintReportBySaleOrderIds(null, notFullReturnSaleOrderIds, false, true, null, false, false, false, copiesCount, isShippedTabMenu);
                }
                if (dialogResult.ToPrint.Contains(OrderPrintDialogTypes.CustomerCredit))
                {
                    // Customer credits are printed for every selected order that contains a
                    // return, whether partial or full.
                    var fullReturnSaleOrderIds = selectedItems.Where(x => x.ContainsReturn && x.Id.HasValue).Select(x => x.Id!.Value).ToList();
                    await _customerCreditPrintService.PrintReportBySaleOrderReturns(null, fullReturnSaleOrderIds, true, false, copiesCount);
                }
            }

            // Email runs only for a single order and only when the dialog chose at least one email
            // type.
            if (!isBulkPrint && dialogResult is { ToEmail.Count: > 0 } && SelectedModel != null)
            {
                // Falls back to id 0 if the focused row has no id.
                long saleOrderId = SelectedModel?.Id ?? 0;
                var attachments = new List<string>();
                var hasAttachments = false;

                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.Receipt))
                {
                    string file = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long> { saleOrderId }, null, $"{SelectedModel.OrderNumber}_Receipt.pdf", isGiftReceipt: false);
                    attachments.Add(file);
                    hasAttachments = true;
                }
                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.OrderPdf))
                {
                    string file = await _saleOrderPrintService.CreateReport(new List<long> { saleOrderId }, false, $"{SelectedModel.OrderNumber}_PDFReceipt.pdf");
                    attachments.Add(file);
                    hasAttachments = true;
                }
                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.GiftReceipt))
                {
                    string file = await _saleOrderPrintService.CreateSaleOrderReceiptReport(null, new List<long> { saleOrderId }, null, $"{SelectedModel.OrderNumber}_GiftCardReceipt.pdf", isGiftReceipt: true);
                    attachments.Add(file);
                    hasAttachments = true;
                }
                // The walk-in check runs on every email pass, but only gates the pick-list
                // attachment.
                bool hasWalkInItems = await _saleOrderService.HasWalkInItems(SelectedModel?.Id);
                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.PickList) && hasWalkInItems)
                {
                    string file = await _pickOrderPrintService.CreateReportBySaleOrderId(saleOrderId, $"{SelectedModel.OrderNumber}_PickList.pdf", false, true);
                    attachments.Add(file);
                    hasAttachments = true;
                }
                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.PackingSlip))
                {
                    string file = await _shipOrderPrintService.CreateReportBySaleOrderId(saleOrderId, $"{SelectedModel.OrderNumber}_PackingSlip.pdf");
                    attachments.Add(file);
                    hasAttachments = true;
                }
                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.Invoice))
                {
                    string file = await _invoicePrintService.CreateInvoiceBySaleOrderId(saleOrderId, $"{SelectedModel.OrderNumber}_Invoice.pdf", false);
                    attachments.Add(file);
                    hasAttachments = true;
                }
                if (dialogResult.ToEmail.Contains(OrderPrintDialogTypes.CustomerCredit))
                {
                    // The customer credit for the order's returns is attached only when one
                    // exists.
                    var customerCredit = await _customerCreditService.LoadBySaleOrderReturn(saleOrderId, OrderLoadType.AllReturn);
                    if (customerCredit != null)
                    {
                        string file = await _customerCreditPrintService.CreateReport($"{SelectedModel.OrderNumber}_CustomerCredit.pdf", null, new BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel>
                        {
                            Model = customerCredit,
                            Items = customerCredit.OrderItems
                        }, true);
                        attachments.Add(file);
                        hasAttachments = true;
                    }
                }

                // The email is sent only when at least one attachment was created.
                if (hasAttachments)
                {
                    await _saleOrderPrintService.SendEmailFromList(SelectedModel.Id, SelectedModel.CustomerId, attachments);
                }
            }
        }
        finally
        {
            // The wait state entered before the dialog is cleared whether printing and emailing
            // succeeded or threw.
            Wait(false);
        }
    }

    private bool CanConnectRoute()
    {
        // Enables the command when any ticked row is neither canceled nor partially committed;
        // unlike ConnectRoute, it does not require an id.
        return Items.Any(x => x.Selected && x.Status != SaleOrderStatus.Canceled && x.Status != SaleOrderStatus.PartiallyCommitted);
    }

    protected override void ApplySearchParams()
    {
        // In the Unapproved tab the status filter comes from the status drop-down and is then
        // replaced by SetBucketAndStatus; other tabs send the current Bucket and Status values
        // unchanged.
        if (ParentViewModel.SelectedTab == PointOfSaleTabMenu.Unapproved)
        {
            Status = new List<SaleOrderStatus> { SelectedSaleOrderStatus };
            SetBucketAndStatus();
        }

        Filter.Buckets = Bucket;
        Filter.Statuses = Status; 
        
        Filter.OrderNumber = Number;
        // When an order number is entered, the warehouse filter is cleared so the number is
        // matched across warehouses; whitespace-only text counts as no number.
        if (string.IsNullOrEmpty(Filter.OrderNumber) || string.IsNullOrWhiteSpace(Filter.OrderNumber))
        {
            Filter.WarehouseId = SelectedWarehouse?.Id;
        }
        else
        {
            Filter.WarehouseId = null;
        }
        Filter.CustomerId = SelectedCustomer?.Id;
        // A default sort is set only when none exists: order date for drafts, otherwise processing
        // date, both newest first.
        if (string.IsNullOrEmpty(Filter.OrderBy))
        {
            if (LoadOnlyDraftOrders)
            {
                Filter.OrderBy = nameof(SaleOrderListItemModel.OrderDate);
            }
            else
            {
                Filter.OrderBy = nameof(SaleOrderListItemModel.DateOfProcessing);
            }
            Filter.OrderDirection = OrderDirection.Descending;
        }
        Filter.LoadOrderAddresses = true;
        Filter.ViewAll = ViewAll;
        Filter.CreditCard = CreditCard;
        Filter.CustomerPO = CustomerPO;
        // Sends distinct label ids and skips labels without an id; it stays null when no label
        // list is set.
        Filter.LabelIds = SelectedLabels?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).Distinct().ToList();
        // A null or empty range clears both date bounds, so the search is not limited by date.
        if (OrderDateRange?.IsEmpty == false)
        {
            Filter.OrderDateFrom = OrderDateRange.StartDate;
            Filter.OrderDateTo = OrderDateRange.EndDate;
        }
        else
        {
            Filter.OrderDateFrom = Filter.OrderDateTo = null;
        }
        // The base call comes last so it sees the fully populated filter.
        base.ApplySearchParams();
    }

    protected override async Task ClearFilter()
    {
        // Clearing the backing field avoids the Number setter's UpdateDateRange; the date range is
        // recomputed once further down.
        _number = null;
        RaisePropertyChanged(() => Number);
        // Only users allowed to see all locations have their warehouse cleared; everyone else
        // keeps their current warehouse filter.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.Allow_user_to_see_all_locations))
        {
            SelectedWarehouse = null;
        }
        SelectedCustomer = null;
        ShowClosed = true;
        CreditCard = null;
        CustomerPO = null;
        SelectedLabels = new List<LabelDto>();
        UpdateDateRange();
        // Clearing the backing field skips the setter's loop over rows, since the new search
        // replaces them anyway.
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        await Search(true);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The user's default warehouse is set before the first search; it writes the backing
        // field, so no change notification is raised.
        _selectedWarehouse = await _warehouseService.GetDefaultByUser();
        _userRoles = _securityManager.CurrentUser.Roles;
        var settings = await _companySettingsProvider.Get();
        SupportNegativeInventory = settings.SupportNegativeInventory;
        UseLabels = settings.ShowLabelsForOrder;
        RaisePropertyChanged(() => UseLabels);
        // Labels are loaded only when the company shows order labels and the user may edit or
        // assign them; Take of int.MaxValue loads all of them in one page.
        if (UseLabels && _userRoles.Contains(UserRoles.Allow_To_Edit_Or_Assign_Orders_Labels))
        {
            IList<LabelDto> labels = await _labelService.Search(new LabelFilter
            {
                Skip = 0,
                Take = int.MaxValue
            });
            Labels = new ObservableCollection<LabelDto>(labels);
        }

        IsNumberFieldFocused = new SetFocusModel { Focus = true };
        // Ctrl+T runs ApplyTagsCommand; the hot-key service is disposed in DestroyInternal.
        _hotKeysService.Register(this, ApplyTagsCommand, Key.T, ModifierKeys.Control);
        // The date range is set before the base initialization, which may run the first search.
        UpdateDateRange();
        await base.InitializeInternal();
        return true;
    }

    protected override Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Only refreshes triggered from outside ask the view to refocus the order number box.
        if (externalRefresh)
        {
            IsNumberFieldFocused = new SetFocusModel { Focus = true };
        }
        return base.RefreshDataInternal(externalRefresh);
    }

    protected override async Task<bool> InitColumnPicker()
    {
        // Each column has a name, a default, and an optional predicate that decides whether it is
        // shown.
        var columns = new List<ColumnSelectorItemViewModel>();

        var item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Order Number", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Customer", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Customer Phone", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Total", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Created On", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Finished On is shown only when the list is not limited to draft orders.
        item.Map("Finished On", true, ShowFinishedOn, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Status", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The Tag column follows the same rule as label loading in InitializeInternal, using the
        // roles captured there.
        item.Map("Tag", true, () => UseLabels && _userRoles.Contains(UserRoles.Allow_To_Edit_Or_Assign_Orders_Labels), null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Note", true, null, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The Return column is shown only while the parent is on the Unapproved tab.
        item.Map("Return", true, () => ParentViewModel.SelectedTab == PointOfSaleTabMenu.Unapproved, null);
        columns.Add(item);

        item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Print", true, null, null);
        columns.Add(item);

        // "PointOfSaleOrdersList" is the key this column layout is registered under.
        return await ColumnSelector.Init(columns, "PointOfSaleOrdersList", true);
    }

    protected override void DestroyInternal()
    {
        // Releases the hot-key registration made in InitializeInternal before base teardown.
        _hotKeysService.Dispose();
        base.DestroyInternal();
    }

    private bool ShowFinishedOn()
    {
        return !LoadOnlyDraftOrders;
    }

    private void SetBucketAndStatus()
    {
        // A concrete status is sent alone, while Show_all expands to the nine other entries of
        // AllSaleOrderStatuses.
        List<SaleOrderStatus> selectedStatuses = SelectedSaleOrderStatus != SaleOrderStatus.Show_all
            ? [SelectedSaleOrderStatus]
            : AllSaleOrderStatuses.Where(x => x != SaleOrderStatus.Show_all).ToList();

        // The bucket list is fixed and does not depend on the chosen status.
        List<SaleOrderBucket> selectedBuckets = new List<SaleOrderBucket>
        {
            SaleOrderBucket.Open,
            SaleOrderBucket.Backordered,
            SaleOrderBucket.Committed,
            SaleOrderBucket.PartiallyCommitted,
            SaleOrderBucket.Shipped,
            SaleOrderBucket.Invoiced
        };
        Status = selectedStatuses;
        Bucket = selectedBuckets;
    }

    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // A Skip of zero starts a new list and later pages are appended; the result is true when
        // this page returned rows.
        IList<WarehouseDto> list = await _warehouseService.Search(filter.GetNameFilter(), false, false, true);
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(list);
        }
        else
        {
            Warehouses.AddRange(list);
        }

        return list.Any();
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        // Pages the customer lookup the same way as SearchWarehouses.
        IList<CustomerShortDto> list = await _customerService.SearchCustomersByName(filter, true);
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

    private async Task OpenExportPdfDialog()
    {
        // Shows the placeholder dialog under the export-PDF title and ignores its result.
        DialogControl<object> dialog = new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog));
        await dialog.ShowDialog<object>(null, OMS.Resources.Dictionary.t_ExportPdf);
    }

    private async Task PrintReceipt()
    {
        await PrintReceiptInternal(false);
    }

    /// <summary>
    /// Prints gift receipts for the ticked-or-focused orders and always returns true; the window
    /// argument is not used.
    /// </summary>
    private async Task<bool> PrintGiftReceipt(BaseChildControl window)
    {
        await PrintReceiptInternal(true);
        return true;
    }

    private async Task EditNote()
    {
        if (SelectedModel == null)
        {
            return;
        }

        // The dialog receives the focused order's id through ViewParams.
        ViewParams["Id"] = SelectedModel.Id;

        var dialog = new DialogControl<object>(typeof(PosNotesDialog));

        // Only an EditPosNotesDialogModel result is applied. The update goes to the in-memory row,
        // and this method makes no server call.
        if (await dialog.ShowDialog<object>(null, "Order Note") is EditPosNotesDialogModel result)
        {
            if (!string.IsNullOrEmpty(result.Note.Text))
            {
                SelectedModel.OrderNote = result.Note.Text;
                // Updates the first order-level note if one exists; otherwise it creates the notes
                // list when needed and adds a new order note.
                if (SelectedModel?.Notes?.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.Order) is { } note)
                {
                    note.Text = result.Note.Text;
                }
                else
                {
                    SelectedModel!.Notes ??= new List<OrderNoteDto>();
                    SelectedModel!.Notes.Add(new OrderNoteDto { Text = result.Note.Text, NoteReferenceType = NoteReferenceType.Order });
                }
            }
            else
            {
                // Empty text clears the order note and removes every note from the row, not only
                // the order-level ones.
                SelectedModel.OrderNote = string.Empty;
                SelectedModel.Notes?.Clear();
            }
        }
    }

    private bool CanShipOrder()
    {
        // No focused row means shipping is disabled.
        if (SelectedModel == null)
        {
            return false;
        }

        // Orders in an unknown, shipped or invoiced bucket can never ship from here.
        if (SelectedModel.Bucket is SaleOrderBucket.Unknown or SaleOrderBucket.Shipped or SaleOrderBucket.Invoiced)
        {
            return false;
        }

        // For example, an Open bucket can ship only when negative inventory is allowed, while
        // Committed or PartiallyCommitted can always ship.
        return SupportNegativeInventory || SelectedModel.Bucket is SaleOrderBucket.Committed or SaleOrderBucket.PartiallyCommitted;
    }

    private async Task ShipOrder()
    {
        if (SelectedModel?.Id == null)
        {
            return;
        }

        try
        {
            // The busy state belongs to the parent view model here, and the finally block below
            // always releases it.
            ParentViewModel.Wait();
            var items = await _saleOrderItemService.LoadItems(SelectedModel.Id.Value, null);
            // Any line still ordered, backordered, in transit or awaiting receipt blocks shipping
            // with a message.
            if (items.Any(x => x.Status is SaleOrderItemStatus.Ordered
                               or SaleOrderItemStatus.BackOrder
                               or SaleOrderItemStatus.InTransit
                               or SaleOrderItemStatus.AwaitingReceipt))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.SorryYouCanNotShipSelectedOrdersPleaseReceiveItemsBeforeShipping);
                return;
            }

            bool hasWalkInItems = await _saleOrderService.HasWalkInItems(SelectedModel.Id);
            // The walk-in flag is handed to AfterShipAction for the print dialog.
            bool isWalkIn = hasWalkInItems;

            var checkOrderHoldModel = await _shipOrderService.CheckShipOrderHold(new CheckShipOrderHoldContract { SaleOrderId = SelectedModel.Id.Value });
            // Ship orders that are on hold and not released need the user to confirm shipping
            // anyway; declining stops here.
            if (checkOrderHoldModel.NotReleasedShipOrderIds.IsNotEmpty())
            {
                if (!await _holdOrderManager.ShipAnyway(ShipOrderActionType.ManyOrdersShipping))
                {
                    return;
                }
            }

            // A positive open balance goes through the payment dialog first; otherwise the order
            // ships directly in the else branch.
            if (SelectedModel.OpenBalance > 0)
            {
                var customerShort = await _customerService.LoadById(SelectedModel.CustomerId, ParentViewModel.PointOfSale.ShowCustomerDisplayName);

                // The customer and the amount due are placed in ViewParams before the panel is
                // initialized.
                ViewParams["InputModel"] = customerShort;
                ViewParams["Total"] = SelectedModel.OpenBalance;
                await PaymentPanel.Initialize();
                PaymentPanel.UserType = UserType.Customer;
                PaymentPanel.OwnerId = customerShort?.Id;
                // The open balance becomes both this view model's Total and the payment's invoice
                // amount.
                Total = PaymentPanel.PaymentViewModel.InvoiceAmount = (decimal)SelectedModel.OpenBalance;
                // On-account confirmation is skipped when held ship orders exist, because that
                // path asks for admin verification instead.
                PaymentPanel.PaymentViewModel.SkipOnAccountConfirmation = checkOrderHoldModel.HoldShipOrderIds?.Count > 0;
                DialogControl<object> dialog = new DialogControl<object>(typeof(PosAcceptPaymentDialog));
                object paymentFormResult = await dialog.ShowDialog<IPaymentPanelViewModel>(PaymentPanel, OMS.Resources.Dictionary.t_AcceptPayment);
                // A null or false dialog result means the payment was cancelled, and nothing
                // ships.
                if (paymentFormResult is not (null or false))
                {
                    if (paymentFormResult is PaymentType dialogResult && dialogResult == PaymentType.Account)
                    {
                        // On account with held ship orders, an admin must verify; each held ship
                        // order is then overridden before the sale order ships, and a failed
                        // verification ships nothing.
                        if (checkOrderHoldModel.HoldShipOrderIds?.Count > 0)
                        {
                            ViewParams["InputParameter"] = BusinessObjectType.ShipOrder;
                            ViewParams["CustomerHoldOnReasons"] = checkOrderHoldModel.OrderHoldOnReason.ParseToCustomerHoldOnReasons();

                            var result = _navigationExplorer.ShowAdminVerificationDialog();
                            if (result is { Result: true })
                            {
                                foreach (var shipOrderId in checkOrderHoldModel.HoldShipOrderIds)
                                {
                                    await _shipOrderService.Override(shipOrderId);
                                }

                                bool isAllItemsShipped = await _saleOrderService.ShipBySaleOrderId(SelectedModel.Id.Value, true);
                                WarnIfNotEveryShipmentShipped(isAllItemsShipped);

                                await AfterShipAction(isWalkIn);
                            }
                        }
                        else
                        {
                            bool isAllItemsShipped = await _saleOrderService.ShipBySaleOrderId(SelectedModel.Id.Value, true);
                            WarnIfNotEveryShipmentShipped(isAllItemsShipped);

                            await AfterShipAction(isWalkIn);
                        }
                    }
                    else
                    {
                        // Any other payment type ships through PayAndShipSaleOrder, using the
                        // model taken from the payment panel.
                        var model = PaymentPanel.PaymentViewModel.GetModel();
                        if (model != null)
                        {
                            // Paying more than the open balance needs an overpayment choice; for
                            // example, 120 paid on a balance of 100 opens the dialog with change
                            // allowed.
                            if (model.Amount > SelectedModel.OpenBalance)
                            {
                                if (await PaymentPanel.ShowOverpaymentDialogAsync(canGiveChange: true))
                                {
                                    var result = PaymentPanel.OverpaymentDialogResult;
                                    // The choice decides whether the extra is given back as change
                                    // or applied to open invoices.
                                    model.WithCashBack = result is OverpaymentDialogResult.GiveChange;
                                    model.PayOpenInvoices = result is OverpaymentDialogResult.ApplyToInvoices;
                                    model.CheckRefunds = PaymentPanel.PaymentViewModel.CheckRefunds;
                                }
                                else
                                {
                                    // Declining the overpayment dialog resets the panel and ships
                                    // nothing; the finally block still releases the parent's busy
                                    // state.
                                    PaymentPanel.PaymentViewModel.Reset();
                                    return;
                                }
                            }

                            // Payment and shipping are sent together in one call.
                            bool isAllItemsShipped = await _saleOrderService.PayAndShipSaleOrder(SelectedModel.Id.Value, model, true);
                            WarnIfNotEveryShipmentShipped(isAllItemsShipped);
                            await AfterShipAction(isWalkIn);
                        }
                    }
                }
                // The panel is reset after the dialog path, whatever the outcome; AfterShipAction
                // has already run by this point, so it still saw the payment model.
                PaymentPanel.PaymentViewModel.Reset();
            }
            else
            {
                // With no open balance, no payment is taken and the order ships directly.
                bool isAllItemsShipped = await _saleOrderService.ShipBySaleOrderId(SelectedModel.Id.Value, true);
                WarnIfNotEveryShipmentShipped(isAllItemsShipped);

                await AfterShipAction(isWalkIn);
            }
        }
        finally
        {
            ParentViewModel.Wait(false);
        }
    }

    private async Task AfterShipAction(bool isWalkIn)
    {
        // The steps run in order: an optional note popup, an automatic receipt when the setting is
        // on and a payment receipt printer is set, the print dialog, and then a list reload.
        var settings = await _companySettingsProvider.Get();
        if (settings.DisplayOrderNotePopupAfterShippingOnPOS)
        {
            await EditNote();
        }
        PrinterSettingsModel printerSettings = _printerSettingManager.Settings;
        if (settings.AutoPrintReceiptOnPos && !string.IsNullOrEmpty(printerSettings.PaymentReceiptPrinter))
        {
            // The current payment model from the panel is passed along, which is possible because
            // the panel has not been reset yet.
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { SelectedModel.Id.Value }, PaymentPanel.PaymentViewModel.GetModel());
        }
        // Uses the focused row's values from before the reload, with a null open balance treated
        // as zero.
        await _pointOfSalePrintManager.ShowPrintDialog(SelectedModel.Id.Value, SelectedModel.OrderNumber, SelectedModel.OpenBalance ?? 0, SelectedModel.ContainsReturn, SelectedModel.FullReturn, isWalkIn, null, PaymentPanel);
        // The list reloads last, so the shipped order's new state shows after printing.
        await RefreshData();
    }

    private void WarnIfNotEveryShipmentShipped(bool allShipped)
    {
        // A false result means some shipments of the order did not ship, and the user is told.
        if (!allShipped)
        {
            _messageDialog.Show(OMS.Resources.Dictionary.m_notEveryShipmentShipped);
        }
    }

    private void ShowCustomerQuickView()
    {
        if (ParentViewModel != null && SelectedModel != null)
        {
            // Opening the customer quick view hides the sale order quick view, which is the mirror
            // of ShowQuickView.
            ParentViewModel.CustomerQuickViewDetailedPanel.Show(SelectedModel.CustomerId);
            ParentViewModel.SaleOrderQuickViewDetailedPanel.IsVisiblePanel = false;
        }
    }

    private void ApplyTags()
    {
        // Needs both a focused row and the role to change labels manually, or nothing happens.
        bool canChangeLabelManually = _securityManager.CurrentUser.Roles.Contains(UserRoles.Allow_To_Change_Orders_Labels_Manually);
        List<PointOfSaleListItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();
        if (SelectedModel == null || !canChangeLabelManually)
        {
            return;
        }

        // With no ticked rows, only the focused row is tagged.
        if (!selectedItems.Any())
        {
            selectedItems.Add(SelectedModel);
        }

        // The dialog reads the order ids and the order type from ViewParams.
        ViewParams["Ids"] = selectedItems.Where(x => x.Id.HasValue).Select(x => (long)x.Id!).ToList();
        ViewParams["OrderType"] = BusinessObjectType.SaleOrder;
        _navigationExplorer.ShowAssignTagsDialog();
        // The reload is started without awaiting, right after the tag dialog call returns.
        RefreshData().Forget();
    }

    private bool CanApplyTags()
    {
        return SelectedModel != null;
    }

    private List<SaleOrderListItemModel> GetSelectedItems()
    {
        // An empty or unloaded list yields an empty result, even when a row is focused.
        if (Items == null || Items.Count == 0)
        {
            return new List<SaleOrderListItemModel>();
        }

        List<PointOfSaleListItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();
        // With nothing ticked, the focused row stands in as the only selection.
        if (selectedItems.Count == 0 && SelectedModel != null)
        {
            selectedItems.Add(SelectedModel);
        }

        return selectedItems.Select(x => x.Model).ToList();
    }

    private async Task SearchNumber(string name)
    {
        // The argument is ignored; the search uses the filter fields already bound, including
        // Number.
        await Search();
    }

    private void UpdateDateRange()
    {
        // With no number, no card and no customer with an id, the range is the all-time preset;
        // any of those criteria switches to an unbounded range with no start and no end.
        if (string.IsNullOrEmpty(Number) && string.IsNullOrEmpty(CreditCard) && (SelectedCustomer == null || !SelectedCustomer.Id.HasValue))
        {
            OrderDateRange = OMS.Shared.Common.DateRange.DateRangePresetHelper.GetDateRangeByPreset(OMS.Shared.Common.DateRange.DateRangePreset.AllTime);
        }
        else
        {
            OrderDateRange = new OMS.Shared.Common.DateRange.DateRange(null, null);
        }
    }

    #region ICustomerPaymentBasedViewModel

    public long? PaymentId { get; set; }

    public bool CanWriteOffPayment { get; set; }

    public bool ShowPaymentsPanel { get; set; }

    public IPaymentPanelViewModel PaymentPanel { get; set; }

    public decimal SubTotal { get; set; }

    public decimal TaxAmount { get; set; }

    /// <summary>
    /// Set by ShipOrder to the open balance that is being paid.
    /// </summary>
    public decimal Total { get; set; }

    public bool SimulatePaymentEdit { get; set; }

    #endregion

    /// <summary>
    /// Always false, so credit card overpayment checks are never skipped by this view model.
    /// </summary>
    public bool SkipCreditCardOverpaymentValidation => false;

    public bool CanAddPayment { get; set; } = true;

    /// <summary>
    /// Has no effect in this list view.
    /// </summary>
    public void RecalculateWriteOffForItems()
    {

    }

    /// <summary>
    /// Has no effect in this list view.
    /// </summary>
    public void WriteOffPaymentChanged()
    {

    }

    public Task InitMerchantPaymentModel(MerchantPaymentInitModel model)
    {
        model.BusinessObjectType = BusinessObjectType.SaleOrder;
        // Fills the merchant payment from the focused row, so a row must be focused when the
        // payment panel calls this.
        model.OrderId = SelectedModel.Model.Id;
        model.OrderNumber = SelectedModel.Model.OrderNumber;
        model.CustomerId = SelectedModel.CustomerId;

        return Task.CompletedTask;
    }

    public long? GetWarehouseId()
    {
        // Falls back to the current user's warehouse when no warehouse is selected in the filter.
        return SelectedWarehouse?.Id ?? _securityManager.CurrentUser?.WarehouseId;
    }

    public void SelectionChanged()
    {
        // SelectAll becomes true only when every row is ticked, and an empty Items also gives
        // true; writing the backing field avoids re-ticking the rows through the setter.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    public Task ItemChanged()
    {
        // Row changes need no extra work here, so an already completed task is returned.
        return Task.CompletedTask;
    }
}
