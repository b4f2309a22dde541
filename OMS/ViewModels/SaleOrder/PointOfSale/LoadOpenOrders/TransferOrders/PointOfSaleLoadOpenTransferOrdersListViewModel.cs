/*
 * Backs a point of sale grid of open transfer orders for one direction, loading pages through the
 * base list with a TransferFilter that ApplySearchParams builds from the filter properties.
 * InitializeInternal has to run before ClearFilter, because it fills the default warehouse and the
 * user roles that ClearFilter reads to preset the From or To warehouse for warehouse admins. Rows
 * carry a checked flag alongside the base list's focused SelectedModel, and ship or receive runs
 * either through a dialog for the focused order or through one bulk server call for the checked
 * ones. A dialog gets its order through ViewParams["InputModel"], and after a change the parent
 * list, held only through a weak reference, is asked to clear and reload. Copy, print and quick
 * view act on the focused order, while the Excel export uses the current filter.
 */
using System.Collections;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using NLog;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.TransferOrder;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Reports;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using ColumnSelectorViewModel = OMS.ViewModels.Core.ColumnPicker.ColumnSelectorViewModel;

namespace OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders.TransferOrders;

public partial class PointOfSaleLoadOpenTransferOrdersListViewModel : ListViewModel<TransferOrderListDto, TransferFilter, PointOfSaleLoadOpenOrdersListItemViewModel>, ISelectableBaseViewModel
{
    #region Services

    private readonly WarehouseService _warehouseService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly UserSettings _userSettings;
    private readonly SecurityManager _securityManager;
    private readonly TransferOrderService _transferOrderService;
    private readonly TransferOrderPrintService _transferOrderPrintService;
    private readonly ShipOrderService _shipOrderService;
    private readonly CustomerService _customerService;

    #endregion
    
    #region Fields

    /// <summary>
    /// Wrapped so this list does not keep its parent alive; ParentViewModel reads null once the
    /// target is gone.
    /// </summary>
    private WeakReferenceEx<PointOfSaleLoadOpenOrdersListViewModel> _parentViewModel;
    /// <summary>
    /// Written only by SelectionChanged and ClearFilter, which raise the SelectAll change
    /// themselves because the property has no setter.
    /// </summary>
    private bool _selectAll;
    private string _number;
    private SetFocusModel _isNumberFieldFocused;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private string _searchOrderQuery;
    private string _shipToQuery;
    /// <summary>
    /// All means no narrowing by status; GetTransferOrderStatuses expands it into the concrete
    /// statuses before a search.
    /// </summary>
    private TransferOrderStatus _selectedTransferOrderStatus = TransferOrderStatus.All;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouseFrom;
    private WarehouseDto _selectedWarehouseTo;
    private DateRange _orderDateRange;
    /// <summary>
    /// Both are filled once in InitializeInternal and read again by ClearFilter to restore the
    /// warehouse preset for admins.
    /// </summary>
    private WarehouseDto _defaultWarehouse;
    private IList<UserRoles> _userRoles;

    #endregion

    #region Events

    /// <summary>
    /// Raised after every load, before ActionAfterLoad focuses a first row, so handlers see the new
    /// Items while SelectedModel may still be the old focus or null.
    /// </summary>
    public event EventHandler DataLoaded;

    #endregion

    /// <summary>
    /// Stores each service for later use; transferOrderService also goes to the base constructor
    /// along with the view params, navigation manager and messenger.
    /// </summary>
    public PointOfSaleLoadOpenTransferOrdersListViewModel(
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        WarehouseService warehouseService,
        DialogHelper dialogHelper,
        ITransactionNavigationHelper transactionNavigationHelper,
        NavigationExplorer navigationExplorer, 
        MessageDialog messageDialog,
        CompanySettingsProvider companySettingsProvider,
        UserSettings userSettings,
        SecurityManager securityManager,
        TransferOrderService transferOrderService,
        TransferOrderPrintService transferOrderPrintService, 
        ShipOrderService shipOrderService,
        CustomerService customerService) : base(
        viewParams,
        transferOrderService,
        navigationManager,
        messenger)
    {
        ColumnSelector = columnSelector;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _userSettings = userSettings;
        _securityManager = securityManager;
        _transferOrderService = transferOrderService;
        _transferOrderPrintService = transferOrderPrintService;
        _shipOrderService = shipOrderService;
        _customerService = customerService;
    }

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);
    
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);
    
    /// <summary>
    /// Enabled only with a focused order, since printing reads SelectedModel.Id.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintReportsCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintReportsCommand, PrintReports,
        _ => SelectedModel != null);
    
    public AsyncDelegateCommand<BaseChildControl> PrintToReceiptCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => PrintToReceiptCommand, PrintToReceipt);
    
    public AsyncDelegateCommand<PointOfSaleLoadOpenOrdersListItemViewModel> ShipTransferOrderCommand =>
        GetAsyncCommand<AsyncDelegateCommand<PointOfSaleLoadOpenOrdersListItemViewModel>, PointOfSaleLoadOpenOrdersListItemViewModel>(() => ShipTransferOrderCommand, ShipTransferOrder);
    
    public AsyncDelegateCommand<PointOfSaleLoadOpenOrdersListItemViewModel> ReceiveTransferOrderCommand =>
        GetAsyncCommand<AsyncDelegateCommand<PointOfSaleLoadOpenOrdersListItemViewModel>, PointOfSaleLoadOpenOrdersListItemViewModel>(() => ReceiveTransferOrderCommand, ReceiveTransferOrder);
    
    public SimpleAsyncDelegateCommand OpenEditReportDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenEditReportDialogCommand, OpenEditReportDialog);
    
    public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportToExcelCommand, ExportToExcel);
    
    public SimpleAsyncDelegateCommand OpenExportPdfDialogCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenExportPdfDialogCommand, OpenExportPdfDialog);
    
    public SimpleAsyncDelegateCommand PrintReceiptCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintReceiptCommand, PrintReceipt);
    
    /// <summary>
    /// Ship and receive are enabled by a focused row or by any checked row; SelectionChanged asks
    /// the commands to re-check when checks change.
    /// </summary>
    public SimpleAsyncDelegateCommand ShipOrderCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShipOrderCommand, ShipOrder, CanShipOrReceiveOrder);
    
    public SimpleAsyncDelegateCommand ReceiveToOrderCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ReceiveToOrderCommand, ReceiveToOrder, CanShipOrReceiveOrder);
    
    public SimpleAsyncDelegateCommand CopyOrderCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CopyOrderCommand, CopyOrder);
    
    public SimpleAsyncDelegateCommand ReceiveByPalletsCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ReceiveByPalletsCommand, ReceiveByPallets);
    
    public DelegateCommand ShowQuickViewCommand => GetCommand<DelegateCommand>(() => ShowQuickViewCommand, ShowQuickView);
    
    #endregion

    public PointOfSaleLoadOpenOrdersListViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PointOfSaleLoadOpenOrdersListViewModel>(value);
    }

    /// <summary>
    /// True when every row is checked; it is recomputed in SelectionChanged and reset in
    /// ClearFilter.
    /// </summary>
    public bool SelectAll => _selectAll;

    public override string NoItemsMessage => Resources.Dictionary.l_ordersNotFound;

    #region Properties
    
    #region Filters
    
    /// <summary>
    /// Picks the warehouse that ClearFilter and InitializeInternal preset for admins: From on
    /// ship-to lists, To otherwise. Together with the ship role it also shows the Ship column.
    /// </summary>
    public bool IsShipToTransfers { get; set; } = false;
    
    /// <summary>
    /// Chooses the column layout key in GetTableKey and, together with the receive role, shows the
    /// Receive column; it is read independently of IsShipToTransfers.
    /// </summary>
    public bool IsIncomingTransfers { get; set; }

    /// <summary>
    /// Bound to the order number box and copied into Filter.OrderNumber on the next search.
    /// </summary>
    public string Number { get => _number; set => this.SetProperty(() => Number, () => _number, this, value); }

    #region GetTransferOrderStatuses_Property
    /// <summary>
    /// A specific status gives a one-element list, and All gives every entry of
    /// AllTransferOrderStatuses except All itself, so the filter is sent concrete statuses rather
    /// than All.
    /// </summary>
    public IList<TransferOrderStatus> GetTransferOrderStatuses =>
        SelectedTransferOrderStatus != TransferOrderStatus.All
            ? new List<TransferOrderStatus>
            {
                SelectedTransferOrderStatus
            }
            : AllTransferOrderStatuses.Where(x => x != TransferOrderStatus.All).ToList();
    #endregion
    
    public SetFocusModel IsNumberFieldFocused { get => _isNumberFieldFocused; set => SetProperty(() => IsNumberFieldFocused, ref _isNumberFieldFocused, value); }

    /// <summary>
    /// Replaced by the first page and extended by later pages in SearchCustomersByName.
    /// </summary>
    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set => this.SetProperty(() => Customers, () => _customers, this, value);
    }

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set => this.SetProperty(() => SelectedCustomer, () => _selectedCustomer, this, value);
    }
    
    /// <summary>
    /// Sent as the sale order number filter, not as the transfer order number.
    /// </summary>
    public string SearchOrderQuery
    {
        get => _searchOrderQuery;
        set => this.SetProperty(() => SearchOrderQuery, () => _searchOrderQuery, this, value);
    }
    public string ShipToQuery => _shipToQuery;

    public TransferOrderStatus SelectedTransferOrderStatus
    {
        get => _selectedTransferOrderStatus;
        set => this.SetProperty(() => SelectedTransferOrderStatus, () => _selectedTransferOrderStatus, this, value);
    }
    
    /// <summary>
    /// Not set in this class; GetTransferOrderStatuses reads it whenever All is selected.
    /// </summary>
    public IList<TransferOrderStatus> AllTransferOrderStatuses { get; set; }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set => this.SetProperty(() => Warehouses, () => _warehouses, this, value);
    }

    /// <summary>
    /// Sent as WarehouseFromId; for admins on ship-to lists it is preset to the default warehouse.
    /// </summary>
    public WarehouseDto SelectedWarehouseFrom
    {
        get => _selectedWarehouseFrom;
        set => this.SetProperty(() => SelectedWarehouseFrom, () => _selectedWarehouseFrom, this, value);
    }

    /// <summary>
    /// Sent as WarehouseToId; for admins on lists that are not ship-to it is preset to the default
    /// warehouse.
    /// </summary>
    public WarehouseDto SelectedWarehouseTo
    {
        get => _selectedWarehouseTo;
        set => this.SetProperty(() => SelectedWarehouseTo, () => _selectedWarehouseTo, this, value);
    }

    public DateRange OrderDateRange
    {
        get => _orderDateRange;
        set => this.SetProperty(() => OrderDateRange, () => _orderDateRange, this, value);
    }
    
    #endregion

    /// <summary>
    /// The value lives on UserSettings rather than in this view model, and the change is set
    /// through _userSettings.
    /// </summary>
    public bool ViewAll
    {
        get => _userSettings.ViewAll;
        set => this.SetProperty(() => ViewAll, () => _userSettings.ViewAll, _userSettings, value);
    }

    /// <summary>
    /// Copied from company settings and user roles in InitializeInternal; the two role flags drive
    /// the Ship and Receive column visibility.
    /// </summary>
    public bool SupportNegativeInventory { get; set; }
    public bool CanShipOrdersOnLoadOpenOrdersOnPos { get; set; }
    public bool CanReceiveTransferOrdersOnLoadOpenOrdersOnPos { get; set; }
    #endregion
    
    #region Public methods

    /// <summary>
    /// Public wrapper over ClearFilter, which resets every filter and runs the search again.
    /// </summary>
    public async Task ClearAndRefreshData()
    {
        await ClearFilter();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Select is deferred, so a new item view model is resolved from the container each time the
    /// result is enumerated; each one gets this list as parent before its model is set.
    /// </summary>
    protected override IEnumerable<PointOfSaleLoadOpenOrdersListItemViewModel> MapSearchResultToItems(IEnumerable<TransferOrderListDto> items)
    {
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<PointOfSaleLoadOpenOrdersListItemViewModel>();
            
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            
            return viewModel;
        });
    }

    /// <summary>
    /// Opens the focused order in the transfer order screen; with no focus the id passed is null.
    /// </summary>
    protected override void EditModel()
    {
        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.TransferOrder, SelectedModel?.Id);
    }

    /// <summary>
    /// Copies the filter controls into Filter before the base runs; an unset customer or warehouse
    /// becomes a null id.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.OrderNumber = Number;
        Filter.Statuses = GetTransferOrderStatuses;
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.SaleOrderNumber = SearchOrderQuery;
        Filter.WarehouseFromId = SelectedWarehouseFrom?.Id;
        Filter.WarehouseToId = SelectedWarehouseTo?.Id;
        
        // A null or empty range clears both request dates, so dates from an earlier search do not
        // linger in the reused Filter.
        if (OrderDateRange?.IsEmpty == false)
        {
            Filter.RequestDateFrom = OrderDateRange.StartDate;
            Filter.RequestDateTo = OrderDateRange.EndDate;
        }
        else
        {
            Filter.RequestDateFrom = Filter.RequestDateTo = null;
        }

        base.ApplySearchParams();
    }

    /// <summary>
    /// An existing focus is kept; with no focus the first row is chosen, and an empty list leaves
    /// it null.
    /// </summary>
    protected override Task ActionAfterLoad(bool concat, IEnumerable<PointOfSaleLoadOpenOrdersListItemViewModel> concatItems)
    {
        DataLoaded?.Invoke(this, EventArgs.Empty);
        
        if (SelectedModel == null)
        {
            SelectedModel = Items.FirstOrDefault();
        }
        
        return base.ActionAfterLoad(concat, concatItems);
    }

    protected override async Task ClearFilter()
    {
        _number = null;
        // The raise is made by hand because the field is written directly.
        this.RaisePropertyChanged(nameof(Number));
        
        OrderDateRange = new DateRange();
        SelectedTransferOrderStatus = TransferOrderStatus.All;
        SelectedCustomer = null;
        SearchOrderQuery = null;

        // Warehouse admins get their default warehouse back as From on ship-to lists and as To
        // otherwise, and other users have both cleared. _userRoles must already be set by
        // InitializeInternal.
        if (_userRoles.Contains(UserRoles.WarehouseWebUiAdmin))
        {
            if (IsShipToTransfers)
            {
                SelectedWarehouseFrom = _defaultWarehouse;
                SelectedWarehouseTo = null;
            }
            else
            {
                SelectedWarehouseFrom = null;
                SelectedWarehouseTo = _defaultWarehouse;
            }
        }
        else
        {
            SelectedWarehouseFrom = null;
            SelectedWarehouseTo = null;
        }

        // _selectAll is reset directly and raised by hand, as the property has no setter.
        _selectAll = false;
        this.RaisePropertyChanged(nameof(SelectAll));

        await Search(true);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The default warehouse and roles are loaded before base.InitializeInternal runs, so both
        // are in place for anything the base does and for later ClearFilter calls.
        _defaultWarehouse = await _warehouseService.GetDefaultByUser();

        _userRoles = _securityManager.CurrentUser.Roles;

        if (_userRoles.Contains(UserRoles.WarehouseWebUiAdmin))
        {
            // Writes the backing field, not the property, so no change is raised during
            // initialization; the discard lets the conditional assignment stand as a statement.
            _ = IsShipToTransfers 
                ? _selectedWarehouseFrom = _defaultWarehouse 
                : _selectedWarehouseTo = _defaultWarehouse;
        }
        
        // Both role flags are read once here from the current user's roles.
        CanShipOrdersOnLoadOpenOrdersOnPos = _userRoles.Contains(UserRoles.ShipOrdersOnLoadOpenOrdersOnPos);
        CanReceiveTransferOrdersOnLoadOpenOrdersOnPos = _userRoles.Contains(UserRoles.ReceiveTransferOrdersOnLoadOpenOrdersOnPos);

        var companySettingsModel = await _companySettingsProvider.Get();
        SupportNegativeInventory = companySettingsModel.SupportNegativeInventory;
        
        await base.InitializeInternal();
        
        return true;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var columnsListSelectors = new List<ColumnSelectorItemViewModel>();

        // Each column is resolved from the container. A visibility function is stored as a
        // function, so the flags are read when the column evaluates it, not when it is added.
        void AddColumn(string columnKey, Func<bool> visibilityFunc = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(columnKey, showAction: visibilityFunc);
            columnsListSelectors.Add(column);
        }

        AddColumn("Order Number");
        AddColumn("SO #");
        AddColumn("Customers");
        AddColumn("Store From");
        AddColumn("Store To");
        AddColumn("Total");
        AddColumn("Status");
        AddColumn("Ship", () => CanShipOrdersOnLoadOpenOrdersOnPos && IsShipToTransfers);
        AddColumn("Receive", () => CanReceiveTransferOrdersOnLoadOpenOrdersOnPos && IsIncomingTransfers);
        AddColumn("Print");

        // The key differs by direction, so incoming and ship-to lists are initialized under
        // separate layout keys.
        return await ColumnSelector.Init(columnsListSelectors, GetTableKey(), defaultLayout: true);
    }

    #endregion

    #region Private methods
    
    /// <summary>
    /// Paged search: Skip 0 replaces Warehouses with the first page, and any later page is
    /// appended. The result tells whether the page had rows.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        // ToArray enumerates the result once, so the collection and the Any check see the same
        // rows.
        var result = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
        
        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
        }
        else
        {
            Warehouses.AddRange(result);
        }

        return result.Any();
    }
    
    /// <summary>
    /// Opens the same placeholder dialog as OpenExportPdfDialog, only with a different title.
    /// </summary>
    private async Task OpenEditReportDialog()
    {
        await new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog)).ShowDialog<object>(null, Resources.Dictionary.t_EditReport);
    }
    
    private async Task<bool> PrintReports(BaseChildControl window)
    {
        await PrintTransferOrderReports(window);

        return true;
    }
    
    /// <summary>
    /// Prints only the focused order, passed as a one-id list.
    /// </summary>
    private async Task PrintTransferOrderReports(BaseChildControl window)
    {
        await _transferOrderPrintService.PrintReportByIds(window, new List<long> { SelectedModel.Id.Value });
    }
    
    private async Task ExportToExcel()
    {
        await ExportTransferOrderToExcel();
    }

    private string GetTableKey()
    {
        return IsIncomingTransfers ? "PointOfSaleLoadOpenTransferOrdersListColumns_IncomingTransfers" : "PointOfSaleLoadOpenTransferOrdersListColumns_ShipToTransfers";
    }
    
    private async Task ExportTransferOrderToExcel()
    {
        // The list filter already carries the grid's sort column, so the export follows it.
        var filters = Filter;

        // Nothing is generated until a file name is picked; ShowDialog returns a nullable bool, so
        // cancelling (false or null) skips the export.
        var saveFileDialog = new SaveFileDialog
        {
            Filter = "Excel files (.xlsx)|*.xlsx",
            DefaultExt = ".xlsx"
        };

        if (saveFileDialog.ShowDialog() == true)
        {
            // The report stream and the file are disposed at the end of the block, after the copy
            // finishes; File.Create overwrites an existing file of that name.
            await using var sourceStream = await _transferOrderPrintService.CreatePointOfSaleTransferOrderListExcelReport(new OMS.Models.Shared.TransferOrder.Filters.TransferOrderReportFilter { ObjectFilter = filters, TableKey = GetTableKey() });
            await using var fileStream = System.IO.File.Create(saveFileDialog.FileName);
            
            await sourceStream.CopyToAsync(fileStream);
        }
    }
    
    private async Task OpenExportPdfDialog()
    {
        await new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog)).ShowDialog<object>(null, Resources.Dictionary.t_ExportPdf);
    }
    
    private async Task PrintReceipt()
    {
        await CopyTransferOrder();
    }
    
    private async Task CopyOrder()
    {
        await CopyTransferOrder();
    }

    private async Task CopyTransferOrder()
    {
        // The focused order is copied on the server and the copy opens in the transfer order
        // screen. With no focused order, or when the server returns no copy, nothing opens.
        if (SelectedModel?.Id == null)
        {
            return;
        }

        var copyId = await _transferOrderService.CopyTransferOrder(SelectedModel.Id.Value);

        if (copyId != null)
        {
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.TransferOrder, copyId);
        }
    }

    /// <summary>
    /// Enabled by a focused row even when nothing is checked, or by any checked row.
    /// </summary>
    private bool CanShipOrReceiveOrder()
    {
        if (SelectedModel != null)
        {
            return true;
        }
        
        var selectedModel = Items.Any(x => x.Selected);

        return selectedModel;
    }

    private async Task ShipOrder()
    {
        await ShipToOrder();
    }

    /// <summary>
    /// Counts ids from both the row and its model without removing duplicates. One or fewer goes to
    /// the ship dialog for the focused order; more go to the bulk call, which removes duplicates
    /// itself.
    /// </summary>
    private async Task ShipToOrder()
    {
        if (Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value)
            .Concat(Items.Where(x => x.Selected && x.Model?.Id.HasValue == true).Select(x => x.Model.Id.Value)).Count() <= 1)
        {
            await ShipTransferOrder(SelectedModel);
        }
        else
        {
            await ShipTransferOrderList();
        }
    }
    
    /// <summary>
    /// Ships every checked order in one server call and reloads the open orders tabs.
    /// </summary>
    private async Task ShipTransferOrderList()
    {
        var ids = GetCheckedOrderIds();
        // With nothing checked there is no server call and no refresh.
        if (ids.Count == 0)
        {
            return;
        }

        // The parent reloads only when the bulk call reports success and the parent is still
        // alive.
        if (await _transferOrderService.BulkShipTransferOrder(ids) && ParentViewModel != null)
        {
            await ParentViewModel.ClearAndRefreshData();
        }
    }

    /// <summary>
    /// Receives every checked order in one server call and reloads the open orders tabs.
    /// </summary>
    private async Task ReceiveTransferOrderList()
    {
        var ids = GetCheckedOrderIds();
        if (ids.Count == 0)
        {
            return;
        }

        if (await _transferOrderService.BulkReceiveTransferOrder(ids) && ParentViewModel != null)
        {
            await ParentViewModel.ClearAndRefreshData();
        }
    }

    /// <summary>
    /// The checked orders, each once, whether its id comes from the row or from its model.
    /// </summary>
    private List<long> GetCheckedOrderIds()
    {
        // Example: rows A (Id 5, Model.Id 5) and B (Id null, Model.Id 7), both checked; the two
        // sources give 5, 5, 7, and Distinct yields 5 and 7. Unchecked rows are left out.
        return Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value)
            .Concat(Items.Where(x => x.Selected && x.Model?.Id.HasValue == true).Select(x => x.Model.Id.Value))
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// Shows the focused transfer order in the transfer order quick view of the point of sale.
    /// </summary>
    private void ShowQuickView()
    {
        // Walks two parent levels up to the point of sale; a missing parent or no focused order
        // does nothing.
        var pointOfSale = ParentViewModel?.ParentViewModel;
        if (pointOfSale != null && SelectedModel?.Id != null)
        {
            pointOfSale.TransferOrderQuickViewDetailedPanel.Show(SelectedModel.Id.Value);
        }
    }

    private async Task ReceiveToOrder()
    {
        // Same count rule as ShipToOrder: one or fewer ids open the receive dialog for the focused
        // order, and more go to ReceiveTransferOrderList.
        if (Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value)
            .Concat(Items.Where(x => x.Selected && x.Model?.Id.HasValue == true).Select(x => x.Model.Id.Value)).Count() <= 1)
        {
            await ReceiveTransferOrder(SelectedModel);
        }
        else
        {
            await ReceiveTransferOrderList();
        }

    }
    
    private async Task<bool> ReceiveTransferOrder(PointOfSaleLoadOpenOrdersListItemViewModel order)
    {
        // The order is reloaded from the server, so the check below uses current quantities rather
        // than the list row.
        var newOrder = await _transferOrderService.Load(order.Id.Value);
        
        var canBeReceived = newOrder.Items?.Any(x => x.Qty != x.ReceivedQty) == true;

        if (!canBeReceived)
        {
            return false;
        }

        // The receive dialog reads the order from the view parameters and returns the lines to
        // receive with their quantities and locations.
        ViewParams["InputModel"] = newOrder;
        var dialogResult = await new DialogControl<object>(typeof(PosReceiveTransferOrderDialog)).ShowDialog<object>(null, Resources.Dictionary.t_ReceiveTransferOrder);

        // Any other result, such as a dialog closed without items, returns false with no server
        // call.
        if (dialogResult is not IList<ReceiveTransferOrderItemDto> receiveItems)
        {
            return false;
        }

        if (await _transferOrderService.ReceiveTransferOrder(new ReceiveTransferOrderDto { OrderId = order.Id.Value, OrderItems = receiveItems })
            && ParentViewModel != null)
        {
            // ParentViewModel is held through a weak reference and is null once the parent has
            // been collected.
            await ParentViewModel.ClearAndRefreshData();
        }
        
        // Returns true once the dialog has given items, whatever the server call returned.
        return true;
    }
    
    private async Task<bool> ShipTransferOrder(PointOfSaleLoadOpenOrdersListItemViewModel order)
    {
        var newOrder = await _transferOrderService.Load(order.Id.Value);

        // The ship dialog opens while any line is not fully shipped; it ships the first time and
        // updates a partly shipped order.
        var canBeShipped = newOrder.Items?.Any(x => x.Qty != x.ShippedQty) == true;

        if (!canBeShipped)
        {
            return false;
        }

        // The ship dialog reads the order from the view parameters and ships it itself; it closes
        // without a result either way, so the tabs are reloaded after it closes.
        ViewParams["InputModel"] = newOrder;
        await new DialogControl<object>(typeof(PosShipTransferOrderDialog)).ShowDialog<object>(null, Resources.Dictionary.t_ShipTransferOrder);

        if (ParentViewModel != null)
        {
            await ParentViewModel.ClearAndRefreshData();
        }
        
        return true;
    }

    public void SelectionChanged()
    {
        // All is true on an empty list, so no rows reads as everything checked. Raising
        // can-execute makes ship and receive re-check CanShipOrReceiveOrder.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        RaiseCanExecuteChanged();
    }

    public Task ItemChanged()
    {
        return Task.CompletedTask;
    }
    
    private async Task<bool> PrintToReceipt(BaseChildControl window)
    {
        // Prints the receipt report for the focused order only.
        await _transferOrderPrintService.PrintTransferOrderReceiptReport(window, SelectedModel.Id.Value);

        return true;
    }
    
    private async Task ReceiveByPallets()
    {
        // The row Id and Model.Id name the same order, so the ids are taken once each. The checked
        // orders are received in one server call, with everything they carry.
        var selectedIds = Items
            .Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value)
            .Concat(Items.Where(x => x.Selected && x.Model?.Id.HasValue == true).Select(x => x.Model.Id.Value))
            .Distinct()
            .ToList();

        // No checked rows means no server call and no reload.
        if (selectedIds.Count == 0)
        {
            return;
        }

        await _transferOrderService.BulkReceiveTransferOrder(selectedIds);

        await ParentViewModel.ClearAndRefreshData();
    }

    /// <summary>
    /// Same paging as SearchWarehouses: the first page replaces Customers, later pages are
    /// appended, and the result tells whether the page had rows.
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

    private async Task SearchNumber(string name)
    {
        await Search();
    }

    #endregion
}
