/*
 * Shows the exception rows of a scan-log order, each wrapping a ScanExceptionModel. The user can
 * filter the rows, pick items, resolve, delete, reset, un-resolve, bulk-create items and print.
 * InitViewParamsInternal first reads the order context from ViewParams; InitializeInternal then
 * loads company settings and the custom dictionary, builds labels and a filtered ICollectionView
 * over Items, and hands off to the base list. Each load is mapped into row view models, after
 * which the view and totals are refreshed. The search text and status fields feed both the server
 * filter (ApplySearchParams) and the local view filter (ItemsFilter). When a
 * ScanItemsDetailedPanelViewModel hosts this list, saving, closing and order refresh go through
 * it; otherwise the window is closed through NavigationManager.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

using MireDex.Client.Commands;
using MireDex.Client.Utils;

using Microsoft.VisualStudio.Threading;

using MoreLinq;

using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.ScanLog;
using OMS.Helpers.Report;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Reports.ScanLog;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;

#endregion Using

namespace OMS.ViewModels.Item.ScanLogHistory;

public class ScanExceptionListViewModel : ListViewModel<ScanExceptionModel, ScanExceptionsFilterModel, ScanExceptionItemViewModel>
{
    #region Commands

    /// <summary>
    /// Enabled whenever the list has rows; PrintReport prints the selected rows, or all rows when
    /// none are selected.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PrintReportCommand => GetAsyncCommand(() => PrintReportCommand, PrintReport, CanPrintReport);

    public AsyncDelegateCommand<BaseChildControl> PrintLabelCommand => GetAsyncCommand(() => PrintLabelCommand, PrintLabel, CanPrintLabel);

    public SimpleAsyncDelegateCommand DeleteLogCommand => GetAsyncCommand(() => DeleteLogCommand, DeleteLog, CanDeleteLog);

    public SimpleAsyncDelegateCommand BulkCreateCommand => GetAsyncCommand(() => BulkCreateCommand, BulkCreateAsync, CanBulkCreate);

    public AsyncDelegateCommand<BaseChildControl> SaveDraftCommand => GetAsyncCommand(() => SaveDraftCommand, SaveDraft);

    /// <summary>
    /// Enabled only while at least one selected row is still Open, so selecting only Closed rows
    /// keeps Save disabled.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, Save, control => Items.Any(x => x.Selected && x.Status == ScanLogExceptionStatus.Open));

    public DelegateCommand OpenItemQuickViewCommand => GetCommand(() => OpenItemQuickViewCommand, OpenItemQuickView);

    /// <summary>
    /// Needs the reset permission flag from the input model and at least one row; rows hidden by
    /// the filter still count because Items, not ItemsView, is checked.
    /// </summary>
    public SimpleAsyncDelegateCommand ResetLogsCommand => GetAsyncCommand(() => ResetLogsCommand, ResetLogsAsync, () => CanResetLog && Items.Any());

    /// <summary>
    /// Uses the same permission flag as reset but acts only on selected rows that are already
    /// Closed.
    /// </summary>
    public SimpleAsyncDelegateCommand UnResolveCommand => GetAsyncCommand(() => UnResolveCommand, UnResolveAsync, () => CanResetLog && Items.Any(x => x.Selected && x.Status == ScanLogExceptionStatus.Closed));

    #endregion Commands

    #region Public properties

    /// <summary>
    /// Stored wrapped in a WeakReferenceEx; the getter returns null when no parent was ever set,
    /// and every parent call in this class is null-guarded.
    /// </summary>
    public ScanItemsDetailedPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<ScanItemsDetailedPanelViewModel>(value);
    }

    public ScanExceptionItemViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            _selectedItem = value;
            RaisePropertyChanged(() => SelectedItem);
        }
    }

    public bool UseCases
    {
        get => _useCases;
        set
        {
            _useCases = value;
            RaisePropertyChanged(() => UseCases);
        }
    }

    /// <summary>
    /// CanResetLog and ShowResetLogs have no setters; their fields are written once from the input
    /// model in InitViewParamsInternal and raise no change notification.
    /// </summary>
    public bool CanResetLog => _canResetLog;

    public bool ShowResetLogs => _showResetLogs;

    public bool UsePallets
    {
        get => _usePallets;
        set
        {
            _usePallets = value;
            RaisePropertyChanged(() => UsePallets);
        }
    }

    public bool ShowLooseQty { get => _showLooseQty; set => SetProperty(() => ShowLooseQty, ref _showLooseQty, value); }

    public bool CanEditOrder
    {
        get => _canEditOrder;
        set
        {
            _canEditOrder = value;
            RaisePropertyChanged(() => CanEditOrder);
        }
    }

    public bool DetailedPanelMode { get => _detailedPanelMode; set => SetProperty(() => DetailedPanelMode, ref _detailedPanelMode, value); }

    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            RaisePropertyChanged(() => SelectAll);
        }
    }

    /// <summary>
    /// SearchQuery and Status have no setters here; ClearFilter sets both back to null, and both
    /// feed ApplySearchParams and ItemsFilter.
    /// </summary>
    public string SearchQuery => _searchQuery;

    public ScanLogExceptionStatus? Status => _status;

    public ICollectionView ItemsView
    {
        get => _itemsView;
        set
        {
            _itemsView = value;
            RaisePropertyChanged(() => ItemsView);
        }
    }

    public bool HasUom
    {
        get => _hasUom;
        set
        {
            _hasUom = value;
            RaisePropertyChanged(() => HasUom);
        }
    }

    public string CasePackLabel { get; set; }

    public string QtyCasePackLabel { get; set; }

    public string PalletsLabel { get; set; }

    public string PiecesPerUnitLabel
    {
        get => _piecesPerUnitLabel;
        set
        {
            _piecesPerUnitLabel = value;
            RaisePropertyChanged(() => PiecesPerUnitLabel);
        }
    }

    /// <summary>
    /// EntityIds and EntityType reach the server filter only for non-sale orders; the draft save
    /// sends an empty array when EntityIds is null.
    /// </summary>
    public long[] EntityIds { get; set; }

    public BusinessObjectType EntityType { get; set; }

    public string CustomDictionaryName
    {
        get => _customDictionaryName;
        set
        {
            _customDictionaryName = value;
            RaisePropertyChanged(() => CustomDictionaryName);
        }
    }

    public bool HasCustomDictionary
    {
        get => _hasCustomDictionary;
        set
        {
            _hasCustomDictionary = value;
            RaisePropertyChanged(() => HasCustomDictionary);
        }
    }

    public long OrderId { get; set; }

    public BusinessObjectType OrderType
    {
        get => _orderType;
        set
        {
            _orderType = value;
            RaisePropertyChanged(() => OrderType);
        }
    }

    /// <summary>
    /// Recomputed by UpdateTotals from the rows that pass the view filter, not from all Items.
    /// </summary>
    public decimal? TotalQty
    {
        get => _totalQty;
        set
        {
            _totalQty = value;
            RaisePropertyChanged(() => TotalQty);
        }
    }

    public decimal? TotalUnits
    {
        get => _totalUnits;
        set
        {
            _totalUnits = value;
            RaisePropertyChanged(() => TotalUnits);
        }
    }
    /// <summary>
    /// Injected through the constructor, initialized in InitializeInternal, then destroyed and set
    /// to null in DestroyInternal.
    /// </summary>
    public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

    #endregion Public properties

    #region Private fields

    // Fields
    private readonly ScanLogPrintService _scanLogPrintService;

    private string _searchQuery;
    private WeakReferenceEx<ScanItemsDetailedPanelViewModel> _parentViewModel;
    private ScanLogExceptionStatus? _status;
    private bool _selectAll;
    private bool _hasUom;
    private BusinessObjectType _orderType;
    private readonly NavigationExplorer _navigationExplorer;
    private ScanExceptionItemViewModel _selectedItem;
    private ICollectionView _itemsView;
    private readonly MessageDialog _messageDialog;
    private readonly ItemService _itemService;
    private readonly ScanLogService _scanLogService;
    private readonly SecurityManager _securityManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CustomDictionaryService _customDictionaryService;
    private string _customDictionaryName;
    private bool _hasCustomDictionary;
    private decimal? _totalQty;
    private decimal? _totalUnits;
    private bool _canEditOrder;
    private bool _detailedPanelMode;
    private string _piecesPerUnitLabel;
    private bool _useCases;
    private bool _usePallets;
    private bool _showLooseQty;
    private bool _showResetLogs;
    private bool _canResetLog;

    #endregion Private fields

    /// <summary>
    /// Two ScanLogService instances arrive: service goes to the base list, while scanLogService
    /// handles update, draft, reset, un-resolve and delete calls. Only dependencies are stored
    /// here; nothing is loaded.
    /// </summary>
    public ScanExceptionListViewModel(ViewParams viewParams, ScanLogService service, NavigationManager navigationManager,
        Messenger messenger, NavigationExplorer navigationExplorer, ScanLogPrintService scanLogPrintService,
        MessageDialog messageDialog, ItemService itemService, ScanLogService scanLogService,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        SecurityManager securityManager, ColumnSelectorViewModel columnSelector, IFormBuilderSettingsManager formBuilderSettingsManager,
        CompanySettingsProvider companySettingsProvider,
        CustomDictionaryService customDictionaryService) :
        base(viewParams, service, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _scanLogPrintService = scanLogPrintService;
        _messageDialog = messageDialog;
        _itemService = itemService;
        _scanLogService = scanLogService;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        _securityManager = securityManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _companySettingsProvider = companySettingsProvider;
        _customDictionaryService = customDictionaryService;
        ColumnSelector = columnSelector;
    }

    #region Public methods

    /// <summary>
    /// Sums only the rows that pass ItemsView.Filter, so the totals follow the search and status.
    /// Example: rows with ScannedQty 5, 2 and 3, where the status filter hides the 2, give TotalQty
    /// 8. Needs ItemsView, which InitializeInternal creates.
    /// </summary>
    private void UpdateTotals()
    {
        IList<ScanExceptionItemViewModel> itemsViewItems = ItemsView.OfType<ScanExceptionItemViewModel>().ToList();
        TotalUnits = itemsViewItems.Sum(x => x.TotalUnits);
        TotalQty = itemsViewItems.Sum(x => x.ScannedQty);
    }

    /// <summary>
    /// Clears every row in Items, including rows hidden by the filter, through SetSelection, and
    /// turns the Select All flag off.
    /// </summary>
    private void ResetSelection()
    {
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll, false);
        Items.ForEach(x => x.SetSelection(false));
    }

    /// <summary>
    /// Does nothing before InitializeInternal has created ItemsView. Callers start it with Forget
    /// and go on without waiting, so the refresh and the new totals land about 50 ms later.
    /// </summary>
    private async Task RefreshView()
    {
        if (ItemsView == null) return;

        await Task.Delay(50);
        ItemsView.Refresh();
        UpdateTotals();
    }

    /// <summary>
    /// Vendor mode picks the _Vendor resource strings; InitializeInternal passes true for sale and
    /// transfer orders. PiecesPerUnitLabel notifies through its own setter, while the three
    /// auto-properties need the explicit raises below.
    /// </summary>
    public void InitLabels(bool isVendorMode)
    {
        CasePackLabel = isVendorMode ? OMS.Resources.Dictionary.scan_Items_CasePack_Vendor : OMS.Resources.Dictionary.scan_Items_CasePack_Customer;
        QtyCasePackLabel = isVendorMode ? OMS.Resources.Dictionary.scan_Items_QtyCasePack_Vendor : OMS.Resources.Dictionary.scan_Items_QtyCasePack_Customer;
        PalletsLabel = isVendorMode ? OMS.Resources.Dictionary.scan_Items_Pallets_Vendor : OMS.Resources.Dictionary.scan_Items_Pallets_Customer;
        PiecesPerUnitLabel = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.PiecesPerUnit.DisplayName;
        RaisePropertyChanged(() => CasePackLabel);
        RaisePropertyChanged(() => QtyCasePackLabel);
        RaisePropertyChanged(() => PalletsLabel);
    }

    #endregion Public methods

    #region Overrides

    /// <summary>
    /// Also asks the host panel to re-evaluate its commands, so its buttons follow selection
    /// changes made in this list.
    /// </summary>
    public override void RaiseCanExecuteChanged()
    {
        base.RaiseCanExecuteChanged();
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Each column is resolved fresh from the container and mapped as visible. The optional
    /// visibility and caption delegates are evaluated later, so the UOM, case, pallet and
    /// custom-field columns follow flags set after loading. The layout is kept under the
    /// "ScanExceptionsListColumns" key.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        List<ColumnSelectorItemViewModel> list = new List<ColumnSelectorItemViewModel>();

        void AddColumn(string name, Func<bool> isVisible = null, Func<string> displayName = null)
        {
            ColumnSelectorItemViewModel column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(name, true, isVisible, displayName);
            list.Add(column);
        }

        AddColumn("Date");
        AddColumn("MP #");
        AddColumn("Description");
        AddColumn("Exception Log");
        AddColumn("Secondary Log");
        AddColumn("UOM", () => HasUom);
        AddColumn("Size");
        AddColumn("Weight");
        AddColumn("Total Qty");
        AddColumn("Total Units");
        // The key for this column comes from the form-builder display name through
        // null-conditional access, so it is null when Item or PiecesPerUnit is absent.
        AddColumn(_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.PiecesPerUnit?.DisplayName);
        AddColumn("Qty per Case", () => UseCases, () => QtyCasePackLabel);
        AddColumn("Num. of Cartons", () => UseCases, () => CasePackLabel);
        AddColumn("Case per Pallet", () => UsePallets, () => PalletsLabel);
        // The visibility delegate always returns false, so this column stays hidden whatever the
        // settings.
        AddColumn("Num. of pallets", () => false);
        AddColumn("Loose Qty", () => ShowLooseQty);
        AddColumn("Location");
        AddColumn("Pallet");
        AddColumn("Pallet to");
        AddColumn("Lot #");
        AddColumn("Serial #");
        AddColumn("Expiration Date");
        AddColumn("User");
        AddColumn("Custom Field", () => HasCustomDictionary, () => CustomDictionaryName);
        // The Action column is shown only for sale and transfer orders.
        AddColumn("Action", () => OrderType == BusinessObjectType.SaleOrder || OrderType == BusinessObjectType.TransferOrder);

        return await ColumnSelector.Init(list, "ScanExceptionsListColumns", true);
    }

    /// <summary>
    /// Copies the local search state into the base filter before a server search. For sale orders
    /// EntityType and EntityIds are not written, so only the order id narrows the search; other
    /// order types also restrict it to the given entity ids.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.Search = SearchQuery;
        Filter.OrderId = OrderId;
        if (OrderType != BusinessObjectType.SaleOrder)
        {
            Filter.EntityType = EntityType;
            Filter.EntityIds = EntityIds;
        }

        Filter.Status = Status;
        Filter.OrderType = OrderType;
    }

    /// <summary>
    /// Clears the search and status. If Select All is on while the filter hides some rows, the flag
    /// is dropped. The view refresh runs in the background about 50 ms later, while the selection
    /// is cleared at once.
    /// </summary>
    protected override Task ClearFilter()
    {
        _searchQuery = null;
        _status = null;
        RaisePropertyChanged(() => SearchQuery, false);
        RaisePropertyChanged(() => Status, false);

        if (SelectAll && Items.Count > ItemsView.OfType<ScanExceptionItemViewModel>().ToList().Count)
        {
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll, false);
        }

        RefreshView().Forget();
        ResetSelection();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads "InputModel" once and then removes it, so a later call leaves the order context
    /// unchanged. A null OrderItemIds gives null EntityIds.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<SearchScanLogsInputModel>("InputModel"))
        {
            SearchScanLogsInputModel searchScanLogsInputModel = ViewParams.Get<SearchScanLogsInputModel>("InputModel");
            OrderId = searchScanLogsInputModel.OrderId;
            OrderType = searchScanLogsInputModel.OrderType;
            EntityIds = searchScanLogsInputModel.OrderItemIds?.ToArray();
            EntityType = searchScanLogsInputModel.OrderItemType;
            _canResetLog = searchScanLogsInputModel.CanResetLog;
            _showResetLogs = searchScanLogsInputModel.ShowResetLog;
            ViewParams.RemoveParams("InputModel");
        }
    }

    /// <summary>
    /// Settings and the custom dictionary load first, so labels, carton/pallet flags and dictionary
    /// flags exist before base.InitializeInternal runs. The custom field applies only to sale
    /// orders that have a ScanLog dictionary. UseCases and UsePallets come from the vendor settings
    /// for every order type.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        CompanySettingsDto settings = await _companySettingsProvider.Get();
        AvailableCustomDictionaryDto customDictionaryObj = await _customDictionaryService.LoadForEntityType(BusinessObjectType.ScanLog);

        HasCustomDictionary = customDictionaryObj != null && OrderType == BusinessObjectType.SaleOrder;
        CustomDictionaryName = customDictionaryObj?.Name;
        UseCases = settings.VendorUseCartons;
        UsePallets = settings.VendorUsePallets;

        InitLabels(OrderType == BusinessObjectType.SaleOrder || OrderType == BusinessObjectType.TransferOrder);

        // The default view of Items filtered by ItemsFilter; UpdateTotals and RefreshView rely on
        // it from here on.
        ItemsView = CollectionViewSource.GetDefaultView(Items);
        ItemsView.Filter = ItemsFilter;

        await ItemQuickViewDetailedPanel.Initialize();
        await base.InitializeInternal();

        // In panel mode the edit check is skipped here, but the POSToggle registration below still
        // runs CheckEditOrder on every toggle, whatever the bool payload.
        if (!DetailedPanelMode)
        {
            CheckEditOrder();
        }

        Messenger.Register<bool>(EventMessageTypes.POSToggle, InitPermission, this);
        return true;
    }

    /// <summary>
    /// HasUom becomes true when any loaded row has a non-empty UnitOfMeasure, which drives the UOM
    /// column; the view refresh runs in the background.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        await base.ActionAfterLoad(concat);

        HasUom = Items.Any(x => !string.IsNullOrEmpty(x.UnitOfMeasure));
        RefreshView().Forget();
    }

    /// <summary>
    /// Each result gets a fresh row view model pointing back at this list. Closed rows are marked
    /// as not selectable. An empty result gives an empty list.
    /// </summary>
    protected override IEnumerable<ScanExceptionItemViewModel> MapSearchResultToItems(IEnumerable<ScanExceptionModel> items)
    {
        List<ScanExceptionItemViewModel> itemViewModels = new List<ScanExceptionItemViewModel>();
        foreach (ScanExceptionModel item in items)
        {
            ScanExceptionItemViewModel itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ScanExceptionItemViewModel>();
            itemViewModel.Model = item;
            itemViewModel.CanSelectItem = itemViewModel.Model.Status != ScanLogExceptionStatus.Closed;
            itemViewModel.SetItem(itemViewModel.Model.Item);
            itemViewModel.ParentViewModel = this;

            itemViewModels.Add(itemViewModel);
        }

        return itemViewModels;
    }

    /// <summary>
    /// The quick-view panel is destroyed before the base teardown, and it is set to null so a
    /// second call skips it.
    /// </summary>
    protected override void DestroyInternal()
    {
        if (ItemQuickViewDetailedPanel != null)
        {
            ItemQuickViewDetailedPanel.Destroy();
            ItemQuickViewDetailedPanel = null;
        }

        base.DestroyInternal();
    }

    #endregion Overrides

    #region Protected methods

    /// <summary>
    /// Standalone, it collects the selected non-Closed rows that have an item picked. Only those
    /// whose model has an ItemId are marked Closed with action Item, but the logs of all collected
    /// models go to Update in one call. Example: three such rows, two with an ItemId, give two
    /// closed models and three models' logs sent. The window closes with the model list as its
    /// result.
    /// </summary>
    protected async Task<bool> Save(BaseChildControl window)
    {
        // In a panel, the panel's own Save hands the chosen logs to its editor and closes the panel.
        if (ParentViewModel != null)
        {
            ParentViewModel.SaveCommand.Execute(null);
            return true;
        }

        List<ScanExceptionModel> itemsToSave = Items.Where(x => x.Selected && x.SelectedItem != null && x.Status != ScanLogExceptionStatus.Closed)
            .Select(x => x.Model).ToList();

        foreach (ScanExceptionModel model in itemsToSave.Where(x => x.ItemId.HasValue))
        {
            model.Status = ScanLogExceptionStatus.Closed;
            model.ActionType = ScanLogActionType.Item;
        }

        await _scanLogService.Update(itemsToSave.SelectMany(x => x.Logs).ToList());

        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = itemsToSave });
        return true;
    }

    /// <summary>
    /// Awaits the draft save and always returns true; the bool from the service call is discarded.
    /// </summary>
    public async Task<bool> SaveDraftBase()
    {
        await FixOrderNavigationHistory();
        return true;
    }

    // Declared nowhere; called only by SaveDraftBase: stores the list's logs as a draft of the order's entities.
    private Task<bool> FixOrderNavigationHistory()
    {
        // Includes the logs of every row, including Closed rows and rows hidden by the filter; a
        // null EntityIds is sent as an empty array.
        return _scanLogService.SaveDraft(Items.SelectMany(x => x.Model.Logs).ToList(), OrderId, OrderType, EntityIds ?? [], EntityType);
    }

    #endregion Protected methods

    #region Public methods

    #region Item selection

    /// <summary>
    /// Matches case-insensitively by substring on the row's SearchTerm or the picked item's Name.
    /// An empty query matches every row and a null Status matches every status. Example: query "ab"
    /// keeps SearchTerm "XABC", but with Status Closed an Open row with that term is hidden.
    /// Objects that are not rows are rejected.
    /// </summary>
    public bool ItemsFilter(object obj)
    {
        if (obj is ScanExceptionItemViewModel item)
        {
            string searchTerm = SearchQuery?.ToUpperInvariant();
            if ((string.IsNullOrEmpty(searchTerm)
                 || item.SearchTerm?.ToUpperInvariant().Contains(searchTerm) == true
                 || item.SelectedItem?.Name?.ToUpperInvariant().Contains(searchTerm) == true)
                && (Status == null || item.Status == Status))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Copies the current row's picked item to every other selected Open row, so one pick applies
    /// across the selection. Rows hidden by the filter are included if they are selected; Closed
    /// rows are left alone.
    /// </summary>
    public void UpdateCheckedItems(ScanExceptionItemViewModel current)
    {
        foreach (ScanExceptionItemViewModel item in Items.Where(x => x.Selected && x != current && x.Status == ScanLogExceptionStatus.Open))
        {
            item.SelectedItem = current.SelectedItem;
        }
    }

    #endregion Item selection

    #region Order

    /// <summary>
    /// PO and blind-receipt orders turn editing off. Sale orders allow it in panel mode or with the
    /// OrderSale_Create role. Pick tickets always allow it. Any other order type keeps the previous
    /// value.
    /// </summary>
    public void CheckEditOrder()
    {
        IList<UserRoles> userRoles = _securityManager.CurrentUser.Roles;

        if (OrderType == BusinessObjectType.OrderPO || OrderType == BusinessObjectType.BlindReceipt)
        {
            CanEditOrder = false;
        }

        if (OrderType == BusinessObjectType.SaleOrder)
        {
            CanEditOrder = DetailedPanelMode || userRoles.Contains(UserRoles.OrderSale_Create);
        }

        if (OrderType == BusinessObjectType.PickTicket)
        {
            CanEditOrder = true;
        }
    }

    /// <summary>
    /// Messenger handler for POSToggle; the bool payload is ignored.
    /// </summary>
    private void InitPermission(bool arg = false) => CheckEditOrder();

    #endregion Order

    // Methods for Print Report command
    private bool CanPrintReport(BaseChildControl window)
    {
        return Items != null && Items.Count > 0;
    }

    /// <summary>
    /// Rows hidden by the filter are printed too. The report's grouping is turned off for sale and
    /// transfer orders, and every log of the chosen models is flattened into one list.
    /// </summary>
    private async Task<bool> PrintReport(BaseChildControl window)
    {
        List<ScanExceptionModel> items = Items.Where(x => x.Selected).Select(x => x.Model).ToList();
        if (!items.Any()) items = Items.Select(x => x.Model).ToList();
        bool ignoreGroupBy = OrderType == BusinessObjectType.SaleOrder || OrderType == BusinessObjectType.TransferOrder;
        return await _scanLogPrintService.PrintScanLogReport(window, items.SelectMany(x => x.Logs).ToList(), ignoreGroupBy);
    }

    /// <summary>
    /// CasePack is rounded up to a whole label count: 2.3 gives 3 and 0.4 gives 1, while null or
    /// zero disables printing.
    /// </summary>
    private bool CanPrintLabel(BaseChildControl window)
    {
        return SelectedItem != null && (int)Math.Ceiling(SelectedItem.CasePack ?? 0) > 0;
    }

    private async Task<bool> PrintLabel(BaseChildControl window)
    {
        // Same rounding as CanPrintLabel. The description prefers the row's exception log text
        // over the picked item's description, and a missing QtyCasePack prints as 0.
        int labelsCount = (int)Math.Ceiling(SelectedItem.CasePack ?? 0);

        ScanLogLabelReportRequestModel request = new ScanLogLabelReportRequestModel()
        {
            SearchTerm = SelectedItem.SearchTerm,
            ItemName = SelectedItem.SelectedItem?.Name,
            Description = !string.IsNullOrEmpty(SelectedItem.ExceptionLog) ? SelectedItem.ExceptionLog : SelectedItem.SelectedItem?.Description,
            TotalQty = SelectedItem.QtyCasePack ?? 0,
            UnitOfMeasureAbbreviation = SelectedItem.UnitOfMeasure,
            LabelsCount = labelsCount
        };

        return await _scanLogPrintService.PrintLabel(window, request);
    }

    /// <summary>
    /// Enabled by any selected row, even when BulkCreateAsync then finds no eligible rows.
    /// </summary>
    private bool CanBulkCreate() => Items.Any(x => x.Selected);

    /// <summary>
    /// A "no" answer changes nothing. The reset covers the whole order by OrderId and OrderType,
    /// not the selection. The parent refresh runs after the busy state is cleared and is skipped if
    /// the reset or the search throws.
    /// </summary>
    private async Task ResetLogsAsync()
    {
        if (!await _messageDialog.ShowYesNoQuestion(OMS.Resources.Dictionary.scan_Items_ResetConfirmationText,
                OMS.Resources.Dictionary.scan_Items_ResetConfirmation))
        {
            return;
        }

        // The busy state is cleared even if the reset or the search throws.
        Wait(true);

        try
        {
            await _scanLogService.ResetLogs(OrderId, OrderType);

            await Search();
        }
        finally
        {
            Wait(false);
        }

        ParentViewModel?.RefreshOrder();
    }

    /// <summary>
    /// Sends the Ids of every selected Closed row in one call, then runs Search again and asks the
    /// host panel to refresh the order. The lazy query is enumerated once, before Search reloads
    /// Items.
    /// </summary>
    private async Task UnResolveAsync()
    {
        IEnumerable<ScanExceptionItemViewModel> selectedItems = Items.Where(x => x.Selected && x.Status == ScanLogExceptionStatus.Closed);

        Wait(true);

        await _scanLogService.UnResolveAsync(OrderId, OrderType, selectedItems.SelectMany(x => x.Model.Ids).ToList());

        await Search();

        Wait(false);

        ParentViewModel?.RefreshOrder();
    }

    /// <summary>
    /// Eligible rows are selected, Open, have no action and no picked item. They are grouped by
    /// SearchTerm, so repeated scans of one term create a single item. The name and barcode both
    /// come from the term; the description, image and manufacturer part number come from the
    /// group's first row.
    /// </summary>
    private async Task BulkCreateAsync()
    {
        Wait(true);

        List<IGrouping<string, ScanExceptionItemViewModel>> group = Items.Where(x => x.Selected && x.Status == ScanLogExceptionStatus.Open
                                                         && x.ActionType == ScanLogActionType.None &&
                                                         x.SelectedItem == null).GroupBy(x => x.SearchTerm).ToList();

        List<BulkCreateItemsModel> toSave = new List<BulkCreateItemsModel>();

        foreach (IGrouping<string, ScanExceptionItemViewModel> g in group)
        {
            // ScanLogIds gathers the ids of every log in the group and skips logs without an Id.
            var logItem = new BulkCreateItemsModel()
            {
                ItemName = g.FirstOrDefault()?.SearchTerm,
                Barcode = g.FirstOrDefault()?.SearchTerm,
                Description = g.FirstOrDefault()?.ExceptionLog,
                ImageId = g.FirstOrDefault()?.ImageId,
                ManufacturingSKU = g.FirstOrDefault()?.ManufacturerPartNumber,
                ScanLogIds = g.Select(s => s.Model).SelectMany(x => x.Logs)
                    .Where(s => s.Id.HasValue).Select(s => s.Id.Value).ToList()
            };

            List<CartonCBMRuleDto> cartonCbmRules = new List<CartonCBMRuleDto>();
            // Each row with a pieces-per-unit or case quantity adds an outbound and an inbound
            // rule with the same values, so a group of two such rows yields four rules.
            foreach (ScanExceptionItemViewModel item in g.Where(x => x.PiecesPerUnit.HasValue || x.Model.QtyCasePack.HasValue))
            {
                cartonCbmRules.Add(new CartonCBMRuleDto
                {
                    UnitsPerCase = item.QtyCasePack,
                    PiecesPerUnit = item.PiecesPerUnit,
                    RuleType = CartonCBMRuleType.Outbound
                });

                cartonCbmRules.Add(new CartonCBMRuleDto()
                {
                    UnitsPerCase = item.QtyCasePack,
                    PiecesPerUnit = item.PiecesPerUnit,
                    RuleType = CartonCBMRuleType.Inbound
                });
            }

            logItem.AdditionalInfo = new CreateQbItemAdditionalInfoModel()
            {
                CartonCBMRules = cartonCbmRules
            };

            toSave.Add(logItem);
        }

        // With nothing eligible, the service call is skipped, but the list is still reloaded and
        // the busy state cleared.
        if (toSave.Count == 0)
        {
            await Search();
            Wait(false);
            return;
        }

        await _itemService.BulkCreate(toSave);

        await Search();

        Wait(false);
    }

    /// <summary>
    /// A "no" answer changes nothing. The selected non-Closed rows are copied into a list first, so
    /// removing them from Items cannot disturb the query. They are deleted by their model Ids and
    /// then removed locally, without a new search; the current item, Select All and the totals are
    /// reset afterwards.
    /// </summary>
    private async Task DeleteLog()
    {
        if (!await _messageDialog.ShowYesNoQuestion(OMS.Resources.Dictionary.scan_Items_DeleteLogConfirmationText,
                OMS.Resources.Dictionary.scan_Items_DeleteLogConfirmation))
        {
            return;
        }

        List<ScanExceptionItemViewModel> itemsToDelete = new List<ScanExceptionItemViewModel>(Items.Where(x => x.Selected && x.Status != ScanLogExceptionStatus.Closed));
        this.Wait(true);

        await _scanLogService.DeleteByIds(itemsToDelete.SelectMany(x => x.Model.Ids).ToArray());
        this.Wait(false);

        itemsToDelete.ForEach(x => Items.Remove(x));
        SelectedItem = null;
        if (SelectAll)
        {
            SelectAll = false;
            RaisePropertyChanged(() => SelectAll);
        }
        UpdateTotals();
    }

    private bool CanDeleteLog() => Items.Any(x => x.Selected && x.Status != ScanLogExceptionStatus.Closed);

    #endregion Public methods

    /// <summary>
    /// The draft is saved first. Standalone, the window closes with true as its result; inside a
    /// panel, the panel is closed instead.
    /// </summary>
    private async Task<bool> SaveDraft(BaseChildControl window)
    {
        await SaveDraftBase();
        if (ParentViewModel == null)
        {
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = true });
        }
        else
        {
            ParentViewModel.Close();
        }

        return true;
    }

    #region Item details

    /// <summary>
    /// A null id is ignored; otherwise the quick-view panel shows that item.
    /// </summary>
    private void OpenItemQuickView(long? itemId)
    {
        if (!itemId.HasValue)
        {
            return;
        }

        ItemQuickViewDetailedPanel.Show(itemId);
    }

    #endregion Item details
}
