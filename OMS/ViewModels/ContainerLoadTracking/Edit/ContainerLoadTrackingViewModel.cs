/*
 * Holds the edit-screen state for one container load tracking order: the order model from the base
 * edit view model, its line items and expenses, lookup lists for vendors, warehouses, ports and
 * containers, and the running totals. The constructor stores the injected services and wires the
 * user-task and tag/attention helpers to read the current Model through lambdas. Commands are
 * exposed as properties that obtain their instance from the base GetCommand/GetAsyncCommand, keyed
 * by the property's own expression. The quantity commands share one rule: act on the rows the user
 * selected, and when none are selected fall back to a filtered set of all rows. The row view
 * models themselves do the rounding and quantity changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MoreLinq;
using OMS.Controls.Helpers;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.Filter;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder.Params;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Shipment;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.ContainerLoadTracking.Managers;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.TransactionPanel;

namespace OMS.ViewModels.ContainerLoadTracking.Edit;

/// <summary>
/// Represents the view model for a container load tracking.
/// </summary>
public partial class ContainerLoadTrackingViewModel : EditWithCustomDataViewModel<ContainerLoadTrackingModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ContainerLoadTrackingModel>
{
    /// <summary>
    /// Public field rather than a property, so assigning it raises no property-change notification
    /// of its own.
    /// </summary>
    public int EmptyItemsCount;

    // Service
    private readonly ContainerLoadOrderService _containerLoadOrderService;
    /// <summary>
    /// Injected collaborators. Each is readonly and assigned exactly once in the constructor, so
    /// their references stay fixed for the life of this view model.
    /// </summary>
    private readonly UserOrderActivityService _userOrderActivityService;
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ShipmentPortService _shipmentPortService;
    private readonly ShipmentContainerService _shipmentContainerService;

    // Helpers
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;
    private readonly ContainerLoadTrackingPrintService _containerLoadTrackingPrintService;
    private readonly ContainerLoadTracking3PlPrintService _containerLoadTracking3PlPrintService;
    private readonly ContainerLoadTrackingSoldaVia3PlPrintService _containerLoadTrackingSoldaVia3PlPrintService;
    private readonly ItemService _itemService;
    private readonly DialogHelper _dialogHelper;
    private readonly ContainerLoadTrackingInitManager _containerLoadTrackingInitManager;
    private readonly PurchaseOrderItemService _purchaseOrderItemService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly OMS.Managers.Sound.SoundManager _soundManager;
    private readonly CustomFieldService _customFieldService;
    private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly BillMapper _billMapper;
    private readonly SecurityManager _securityManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly ISuppressViewModelManager _suppressViewModelManager;

    // Document Tag Attention
    private readonly DocumentTagAttentionController _tagAttentionController;
    /// <summary>
    /// Suggestion lists and current selections for the document tag and attention-needed reason
    /// pickers. Each list/selection pair has its own bool flag.
    /// </summary>
    private ObservableRangeCollection<DocumentTagDto>? _tagSuggestions;
    private DocumentTagDto? _selectedTag;
    private bool _suppressTagAssign;
    private ObservableRangeCollection<AttentionNeededReasonListItemDto>? _attentionNeededReasonSuggestions;
    private AttentionNeededReasonListItemDto? _selectedAttentionNeededReason;
    private bool _suppressAttentionNeededReasonAssign;

    private InitContainerLoadTrackingParamModel? _inputParameter;

    private IList<string>? _viewingUserNames;

    private string? _searchQuery;
    private string? _searchQueryExpenses;

    #region ViewModels

    private ObservableRangeCollection<VendorListDto>? _vendors;
    private ObservableRangeCollection<WarehouseDto>? _warehouses;
    private ObservableRangeCollection<ShipmentPortDto>? _shipmentImportPorts;
    private ObservableRangeCollection<ShipmentPortDto>? _shipmentExportPorts;
    private ObservableRangeCollection<NameDescriptionDto>? _shipmentContainers;

    #endregion

    #region Table

    /// <summary>
    /// Grid state for the two tables. Items and Expenses are row view-model collections, each with
    /// its own selected row, count and radio-button flag.
    /// </summary>
    private ContainerLoadTrackingItemViewModel? _selectedItem;
    private ObservableRangeCollection<ContainerLoadTrackingItemViewModel>? _items;
    private ObservableRangeCollection<ContainerLoadTrackingExpenseViewModel>? _expenses;
    private ContainerLoadTrackingExpenseViewModel? _selectedExpense;
    private bool _hasDepartedError;
    private bool _hasArrivedError;
    private bool _canUpdateDates;
    private bool _isView;
    private long _itemsCount;
    private long _expensesCount;
    private bool _itemsRadioButtonIsChecked;
    private bool _expensesRadioButtonIsChecked;

    private TransactionPanelViewModel? _transactionPanel;

    private bool _isAllowUpdate;

    /// <summary>
    /// Set only while IncreaseTotalUnitQty assigns CltQty on the selected row, so code that reads
    /// the flag sees it raised just for that single-row update.
    /// </summary>
    private bool _preventSetTotalUnitQtyBulk;

    private ColumnSelectorViewModel? _columnSelector;

    private decimal? _totalShipmentQty;

    private decimal? _totalCBM;

    private decimal? _totalCartons;

    private decimal? _totalLandedCost;

    private decimal? _totalCOGS;

    private decimal? _totalExpenses;

    private bool _useCartons;

    private ICollectionView? _itemsView;

    private ICollectionView? _expensesView;

    private bool _selectAll;

    private bool _selectAllExpenses;

    private bool _isNumberUnique;

    private ObservableCollection<ICustomDictionaryOrderSelectorViewModel>? _customDictionaries;

    private List<NameDto>? _customFieldsCopy;

    private ObservableCollection<ICustomFieldOrderSelectorViewModel>? _customFields;

    private OrderEditTabMenu _selectedTabMenu;

    /// <summary>
    /// The base class receives only validation, view parameters, navigation and messenger. Every
    /// other dependency is kept here, and the helper view models are created or linked at the end.
    /// </summary>
    public ContainerLoadTrackingViewModel(
        OMS.ViewModels.Core.Validation.IValidationManager validationManager,
        MireDex.Client.Utils.ViewParams viewParams,
        NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger,
        ContainerLoadOrderService containerLoadOrderService,
        UserOrderActivityService userOrderActivityService,
        VendorService vendorService,
        WarehouseService warehouseService,
        ShipmentPortService shipmentPortService,
        ShipmentContainerService shipmentContainerService,
        NavigationExplorer navigationExplorer,
        MessageDialog messageDialog,
        ContainerLoadTrackingPrintService containerLoadTrackingPrintService,
        ContainerLoadTracking3PlPrintService containerLoadTracking3PlPrintService,
        ContainerLoadTrackingSoldaVia3PlPrintService containerLoadTrackingSoldaVia3PlPrintService,
        ItemService itemService,
        DialogHelper dialogHelper,
        ContainerLoadTrackingInitManager containerLoadTrackingInitManager,
        PurchaseOrderItemService purchaseOrderItemService,
        PurchaseOrderService purchaseOrderService,
        OMS.Managers.Sound.SoundManager soundManager,
        CustomFieldService customFieldService,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
        ITransactionNavigationHelper transactionNavigationHelper,
        BillMapper billMapper,
        SecurityManager securityManager,
        CompanySettingsProvider companySettingsProvider,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        ISuppressViewModelManager suppressViewModelManager,
        DocumentTagAttentionController tagAttentionController,
        UserTaskService userTaskService,
        OMS.Core.Helpers.WebPortalNavigationHelper webPortalNavigationHelper,
        DocumentTagService documentTagService,
        AttentionNeededReasonService attentionNeededReasonService,
        AttachFilesListViewModel attachFilesListViewModel,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        LandedCostInfoDetailedPanelViewModel landedCostInfoDetailedPanelViewModel,
        DetailedPanels.LinkPurchaseOrderItemsToContainerLoadOrderDetailedViewModel linkPurchaseOrderItemsToContainerLoadOrder,
        ColumnSelectorViewModel columnSelector)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        // These are plain assignments, so their order among themselves does not matter. The parent
        // link and helper initialisation below run only after every field is set.
        _columnSelector = columnSelector;
        _containerLoadOrderService = containerLoadOrderService;
        _userOrderActivityService = userOrderActivityService;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _shipmentPortService = shipmentPortService;
        _shipmentContainerService = shipmentContainerService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
        _containerLoadTrackingPrintService = containerLoadTrackingPrintService;
        _containerLoadTracking3PlPrintService = containerLoadTracking3PlPrintService;
        _containerLoadTrackingSoldaVia3PlPrintService = containerLoadTrackingSoldaVia3PlPrintService;
        _itemService = itemService;
        _dialogHelper = dialogHelper;
        _containerLoadTrackingInitManager = containerLoadTrackingInitManager;
        _purchaseOrderItemService = purchaseOrderItemService;
        _purchaseOrderService = purchaseOrderService;
        _soundManager = soundManager;
        _customFieldService = customFieldService;
        _updateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _billMapper = billMapper;
        _securityManager = securityManager;
        _companySettingsProvider = companySettingsProvider;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _suppressViewModelManager = suppressViewModelManager;
        _tagAttentionController = tagAttentionController;
        AttachFilesList = attachFilesListViewModel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        LandedCostInfoDetailedPanelViewModel = landedCostInfoDetailedPanelViewModel;
        LinkPurchaseOrderItemsToContainerLoadOrder = linkPurchaseOrderItemsToContainerLoadOrder;
        // Gives the link-items panel a back-reference to this view model. It is set after the
        // panel is stored in the property so the property and the link refer to the same instance.
        LinkPurchaseOrderItemsToContainerLoadOrder.ParentViewModel = this;

        // A new user-task helper is built per order view model rather than injected, so its task
        // counts belong to this document only.
        UserTasks = new DocumentUserTasksViewModel(userTaskService, webPortalNavigationHelper, navigationExplorer, viewParams);
        // Passing () => Model instead of Model means the helper reads whichever model is current
        // when it runs, not the model present during construction, which may not be loaded yet.
        UserTasks.Initialize(() => Model, OMS.Models.Shared.Enums.UserTask.UserTaskEntityType.ContainerLoadOrders);
        // Property changes on UserTasks are routed to OnUserTasksPropertyChanged.
        // OpenUserTasksCount and CompletedUserTasksCount below just read through to UserTasks.
        UserTasks.PropertyChanged += OnUserTasksPropertyChanged;

        TagAttention = new DocumentTagAttentionViewModel(documentTagService, attentionNeededReasonService, tagAttentionController, navigationExplorer, viewParams);
        // Besides the model getter and the business object type, the helper gets two callbacks of
        // this class: NotifyContainerLoadOrderChanged and Wait.
        TagAttention.Initialize(() => Model, OMS.Shared.Common.Enums.BusinessObjectType.ContainerLoadOrder, NotifyContainerLoadOrderChanged, Wait);
    }

    /// <summary>
    /// Bulk Round Up the items where selected.
    /// </summary>
    public DelegateCommand BulkRoundUpCommand
    {
        get
        {
            // CanBulkRoundUp is the can-execute check, so the command is disabled unless carton
            // mode is on and at least one row is selected.
            return GetCommand(() => BulkRoundUpCommand,
                              BulkRoundUp,
                              CanBulkRoundUp);
        }
    }

    /// <summary>
    /// If item is selected, clicking this command rounds the requested ctn qty to an even number.
    /// </summary>
    public AsyncDelegateCommand<ContainerLoadTrackingItemViewModel> RoundUpItemCommand
    {
        get
        {
            // Built with RoundUpItem, whose bool result tells the caller whether the step ran past
            // the lost-focus guard.
            return GetAsyncCommand<AsyncDelegateCommand<ContainerLoadTrackingItemViewModel>,
                                   ContainerLoadTrackingItemViewModel>(() => RoundUpItemCommand,
                                                                       RoundUpItem);
        }
    }

    /// <summary>
    /// Unlike BulkRoundUp, this works on a single row passed as the command parameter instead of
    /// the current selection.
    /// </summary>
    public DelegateCommand RoundUpSelectedItemCommand
        => GetCommand<DelegateCommand, ContainerLoadTrackingItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);

    /// <summary>
    /// Insert total qty from selected item, selected items, or all items to the Clt Qty column.
    /// </summary>
    public DelegateCommand LoadTotalUnitQtyCommand
    {
        get
        {
            return GetCommand(() => LoadTotalUnitQtyCommand,
                              LoadTotalUnitQty,
                              CanSetQty);
        }
    }

    /// <summary>
    /// Sets CLT Qty to zero. Selected column must be editable.
    /// </summary>
    public DelegateCommand SetZeroQtyCommand
    {
        get
        {
            return GetCommand(() => SetZeroQtyCommand,
                              SetZeroQty,
                              CanSetQty);
        }
    }

    /// <summary>
    /// Increase Total Unit Qty by a keystroke
    /// </summary>
    public DelegateCommand IncreaseTotalUnitQtyCommand
    {
        get
        {
            return GetCommand(() => IncreaseTotalUnitQtyCommand,
                              IncreaseTotalUnitQty);
        }
    }

    private void BulkRoundUp()
    {
        // Calls Roundup on every row GetSelectedItems returns. Unlike RoundUpSelectedItem, there
        // is no IsEmptyItem check here.
        var selectedItems = GetSelectedItems();
        foreach (var item in selectedItems)
        {
            item.Roundup();
        }
    }

    private bool CanBulkRoundUp()
    {
        var selectedItems = GetSelectedItems();
        // GetSelectedItems is evaluated each time the check runs. For example, with UseCartons
        // false the result is false whatever the selection.
        return UseCartons && selectedItems.Any();
    }

    /// <summary>
    /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
    /// </summary>
    private void RoundUpSelectedItem(ContainerLoadTrackingItemViewModel item)
    {
        // The property pattern also fails for a null item, so a null command parameter or an empty
        // placeholder row leaves nothing rounded.
        if (item is { IsEmptyItem: false })
        {
            item.Roundup();
        }
    }

    private async Task<bool> RoundUpItem(ContainerLoadTrackingItemViewModel item)
    {
        // Returns false without rounding when the lost-focus helper reports a text-edit lost focus
        // it does not treat as correct. Every other path returns true, even when no rounding
        // happens.
        if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
        {
            return false;
        }

        // All three must hold: carton mode, the automatic round-up setting, and a real (non-empty)
        // row. Otherwise the method returns true at once without waiting.
        if (UseCartons
            && AutomaticallyRoundUpQty
            && !item.IsEmptyItem)
        {
            // The one-second delay is awaited, so the calling thread is not blocked. Roundup then
            // runs on whatever quantity the row holds after that second.
            await Task.Delay(1000);

            item.Roundup();
        }

        return true;
    }

    private void LoadTotalUnitQty()
    {
        // Explicitly selected rows are used as they are, even headers or rows whose CanModify is
        // false.
        var items = Items.Where(x => x.Selected)
                         .ToList();

        if (items.Count == 0)
        {
            // With no selection, the fallback takes every real, non-header, modifiable row.
            items = Items.Where(x => !x.IsEmptyItem && !x.IsHeader && x.CanModify)
                         .ToList();
        }

        // Rows without a PO quantity are skipped. Otherwise CltQty becomes what is left of the PO.
        // For example, PoQty 100 with UsedQty 30 sets CltQty to 70.
        items.Where(x => x.PoQty.HasValue)
             .ForEach(x => x.CltQty = x.PoQty - x.Model.UsedQty);
    }

    private bool CanSetQty()
    {
        // The Items collection may not exist yet before loading, and then both LoadTotalUnitQty
        // and SetZeroQty stay disabled.
        if (Items is null) return false;

        var items = Items.Where(x => x.Selected).ToList();

        if (items.Count == 0)
        {
            // This check falls back to every row with no filter, unlike the filtered fallbacks in
            // LoadTotalUnitQty and SetZeroQty.
            items = Items.ToList();
        }

        // Enabled when some row is not an empty placeholder and some row has purchase orders. An
        // empty list gives false, because All returns true on an empty sequence.
        return !items.All(x => x.IsEmptyItem)
            && items.Any(x => x.PurchaseOrders.Any());
    }

    private void SetZeroQty()
    {
        var items = Items.Where(x => x.Selected).ToList();
        if (items.Count == 0)
        {
            // With no selection, only real modifiable rows whose CltQty has no value are zeroed.
            // Rows that already have a quantity, including 0, are left alone.
            items = Items.Where(x => !x.CltQty.HasValue && !x.IsEmptyItem && x.CanModify).ToList();
        }
        else
        {
            // With a selection, rows with null or 0 CltQty are kept, so a nonzero value is never
            // overwritten. For example, selected rows with 5, null and 0 end as 5, 0 and 0.
            items = items.Where(x => (x.CltQty == null || x.CltQty == 0) && !x.IsEmptyItem
                                     && x.CanModify).ToList();
        }
        items.ForEach(x => x.CltQty = 0);
    }

    private void IncreaseTotalUnitQty()
    {
        // This keystroke action does nothing when updates are not allowed or no row is focused.
        if (IsAllowUpdate == false || SelectedItem is null) return;

        PreventSetTotalUnitQtyBulk = true;
        // Same remaining-quantity formula as LoadTotalUnitQty, but with no PoQty.HasValue check. A
        // row without a PO quantity gets a null CltQty, because lifted nullable arithmetic returns
        // null.
        SelectedItem.CltQty = SelectedItem.PoQty - SelectedItem.Model.UsedQty;
        PreventSetTotalUnitQtyBulk = false;
    }

    #endregion

    /// <summary>
    /// Gets User Tasks Model
    /// </summary>
    public DocumentUserTasksViewModel UserTasks { get; }

    /// <summary>
    /// Gets The number Of Open User tasks.
    /// </summary>
    public int OpenUserTasksCount
    {
        get { return UserTasks.OpenUserTasksCount; }
    }

    /// <summary>
    /// Gets the number Of User Tasks Completed.
    /// </summary>
    public int CompletedUserTasksCount
    {
        get { return UserTasks.CompletedUserTasksCount; }
    }

    /// <summary>
    /// Gets the document-tag / attention-needed helper view model.
    /// </summary>
    public DocumentTagAttentionViewModel TagAttention { get; }

    /// <summary>
    /// Gets The Command Used To Open a Dialog to view All open User Tasks For This order.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenTasksListCommand
    {
        get { return UserTasks.OpenTasksListCommand; }
    }

    /// <summary>
    /// Gets the command used to Open a Dialog To View All Completed User Tasks For This order.
    /// </summary>
    public SimpleAsyncDelegateCommand CompletedTasksListCommand
    {
        get { return UserTasks.CompletedTasksListCommand; }
    }

    /// <summary>
    /// Gets the command to Add a new User Task to this order.
    /// </summary>
    public DelegateCommand AddNewUserTaskCommand
    {
        get { return UserTasks.AddNewUserTaskCommand; }
    }

    /// <summary>
    /// Clear the Filter text
    /// </summary>
    public DelegateCommand ClearFilterCommand
    {
        get
        {
            // Setting SearchQuery to null clears the item filter text. The expenses grid has its
            // own query, cleared by the next command.
            return GetCommand(
               () => ClearFilterCommand,
               () => { SearchQuery = null; });
        }
    }

    /// <summary>
    /// Clear the filter text.
    /// </summary>
    public DelegateCommand ClearFilterExpensesCommand
    {
        get
        {
            return GetCommand(
               () => ClearFilterExpensesCommand,
               () => { SearchQueryExpenses = null; });
        }
    }

    /// <summary>
    /// Marks a container load tracking line item as needing attention.
    /// </summary>
    public AsyncDelegateCommand<ContainerLoadTrackingItemViewModel> MarkItemAttentionNeededCommand
    {
        // The row to mark is passed as the command parameter rather than taken from SelectedItem,
        // so any row's own button can use it.
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<ContainerLoadTrackingItemViewModel>,
                       ContainerLoadTrackingItemViewModel>(
                   () => MarkItemAttentionNeededCommand,
                   MarkItemAttentionNeeded);
        }
    }

    /// <summary>
    /// Removes attention-needed from a container load tracking line item.
    /// </summary>
    public AsyncDelegateCommand<ContainerLoadTrackingItemViewModel> RemoveItemAttentionNeededCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<ContainerLoadTrackingItemViewModel>,
                       ContainerLoadTrackingItemViewModel>(
                   () => RemoveItemAttentionNeededCommand,
                   RemoveItemAttentionNeeded);
        }
    }

    /// <summary>
    /// Marks a container load tracking expense as needing attention.
    /// </summary>
    public AsyncDelegateCommand<ContainerLoadTrackingExpenseViewModel> MarkExpenseAttentionNeededCommand
    {
        get
        {
            // Same parameter-based pattern as the item commands, but typed to expense rows.
            return GetAsyncCommand<AsyncDelegateCommand<ContainerLoadTrackingExpenseViewModel>,
                       ContainerLoadTrackingExpenseViewModel>(
                   () => MarkExpenseAttentionNeededCommand,
                   MarkExpenseAttentionNeeded);
        }
    }

    /// <summary>
    /// Removes attention-needed from a container load tracking expense.
    /// </summary>
    public AsyncDelegateCommand<ContainerLoadTrackingExpenseViewModel> RemoveExpenseAttentionNeededCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<ContainerLoadTrackingExpenseViewModel>,
                       ContainerLoadTrackingExpenseViewModel>(
                   () => RemoveExpenseAttentionNeededCommand,
                   RemoveExpenseAttentionNeeded);
        }
    }

    /// <summary>
    /// Opens a dialog that allows the user to change the attention-needed reason.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenAttentionNeededDialogCommand
    {
        get
        {
            // This command takes no parameter. The dialog works on the order as a whole.
            return GetAsyncCommand<SimpleAsyncDelegateCommand>(
                () => OpenAttentionNeededDialogCommand,
                OpenAttentionNeededDialog);
        }
    }

    /// <summary>
    /// Creates a new vendor with the specified name and selects it.
    /// </summary>
    public AsyncDelegateCommand<string?> AddNewVendorCommand
    {
        get
        {
            // The parameter is the text the user typed in the vendor box, and it may be null.
            return GetAsyncCommand<AsyncDelegateCommand<string?>, string?>(
                () => AddNewVendorCommand,
                AddNewVendor);
        }
    }

    /// <summary>
    /// Creates a new shipper with the specified name and selects it.
    /// </summary>
    public AsyncDelegateCommand<string?> AddNewShipperCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<string?>, string?>(
                () => AddNewShipperCommand,
                AddNewShipper);
        }
    }

    /// <summary>
    /// Opens edit view for selected vendor
    /// </summary>
    public DelegateCommand OpenVendorEditCommand
    {
        get
        {
            // The command parameter is typed as VendorListDto, the same DTO held in the vendor
            // suggestion list.
            return GetCommand<DelegateCommand, VendorListDto>(
                () => OpenVendorEditCommand,
                OpenVendorEdit);
        }
    }

    /// <summary>
    /// Opens edit view for vendors list
    /// </summary>
    public DelegateCommand OpenVendorListCommand
    {
        get
        {
            return GetCommand<DelegateCommand, VendorListDto>(
                () => OpenVendorListCommand,
                OpenVendorList);
        }
    }

    /// <summary>
    /// Gets the command to recalculate CBM for all the conversion of the items.
    /// </summary>
    public SimpleAsyncDelegateCommand RecalculateCBMCommand
    {
        get
        {
            // The can-execute check CanRecalculateCBM controls when the recalculation can be
            // started.
            return GetAsyncCommand<SimpleAsyncDelegateCommand>(
                () => RecalculateCBMCommand,
                RecalculateCBM,
                CanRecalculateCBM);
        }
    }

    /// <summary>
    /// Gets a command which will raise the <see cref="MessageKeys.DeleteSelectedItem"/> message
    /// </summary>
    public DelegateCommand DeleteExpensesCommand
    {
        get
        {
            return GetCommand(
                () => DeleteExpensesCommand,
                DeleteExpenses,
                CanDeleteExpenses);
        }
    }

    /// <summary>
    /// Gets the command to search vendors by number/name/color.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel?> SearchVendorsByNameCommand
    {
        get
        {
            // Each search command receives a nullable filter model holding the text typed into its
            // lookup box, and each is bound to its own search method.
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(
                () => SearchVendorsByNameCommand,
                SearchVendorsByName);
        }
    }

    /// <summary>
    /// Gets the command to search shipment container by name/color.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel?> SearchShipmentContainersCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(
                () => SearchShipmentContainersCommand,
                SearchShipmentContainers);
        }
    }

    /// <summary>
    /// Gets the command to search shipment export port by name/description.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel?> SearchShipmentExportPortCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(
                () => SearchShipmentExportPortCommand,
                SearchShipmentExportPort);
        }
    }

    /// <summary>
    /// Gets the command to search shipment import port by name/description.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel?> SearchShipmentImportPortCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(
                () => SearchShipmentImportPortCommand,
                SearchShipmentImportPort);
        }
    }

    /// <summary>
    /// Gets the command to search warehouse by number/name/color.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel?> SearchWarehouseByNameCommand
    {
        get
        {
            return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel?>, SearchFilterModel?>(
                () => SearchWarehouseByNameCommand,
                SearchWarehouses);
        }
    }

    /// <summary>
    /// Gets the command to show window for selecting vessel tracking number.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenVesselTrackingCommand
    {
        get
        {
            // CanOpenVesselTracking controls whether the vessel tracking window can be opened.
            return GetAsyncCommand<SimpleAsyncDelegateCommand>(
                () => OpenVesselTrackingCommand,
                OpenVesselTracking,
                CanOpenVesselTracking);
        }
    }

    /// <summary>
    /// Gets a command which will raise the <see cref="MessageKeys.DeleteSelectedItem"/> message
    /// </summary>
    public SimpleAsyncDelegateCommand DeleteItemCommand
    {
        get
        {
            // The can-execute check CanDeleteItem controls the async item delete.
            return GetAsyncCommand<SimpleAsyncDelegateCommand>(
                () => DeleteItemCommand,
                DeleteItem,
                CanDeleteItem);
        }
    }

    /// <summary>
    /// Delete order
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> DeleteOrderCommand
    {
        get
        {
            // The can-execute ignores the window parameter and depends only on Model.CanDelete.
            return GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
                () => DeleteOrderCommand,
                DeleteOrder,
                (window) => Model.CanDelete);
        }
    }
}
