/*
 * Holds the edit-screen state for a pick order. The constructor stores the injected services and
 * side panels, and subscribes a handler to each panel's Saved event so those panels' results come
 * back into this view model. Commands are exposed as properties built through GetCommand or
 * GetAsyncCommand, each pairing an action with an optional can-execute check. Round-up actions
 * call Roundup on line view models: on every line, on one chosen line, or after a one-second pause
 * when automatic rounding applies. Unreserving works on the ticked lines in OrderItemsView, or on
 * SelectedItem when none are ticked, and ends by calling the server and then refreshing.
 */
using System.Collections;
using System.ComponentModel;
using System.IO.Ports;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Schedule;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Print;
using OMS.Remote.Services.User;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.TransactionPanel.DetailedPanels;
using OMS.ViewModels.Core.Navigation;
using OMS.Domain.Enums;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.Orders.ViewItemsPanel;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels;
using OMS.ViewModels.PickOrder.Edit.DetailedPanels.SubstituteItems;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using Org.BouncyCastle.Asn1;
using ZXing.QrCode.Internal;
using Point = System.Windows.Point;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;

namespace OMS.ViewModels.PickOrder.Edit;

public partial class PickOrderEditViewModel : EditWithCustomDataViewModel<PickOrderModel>
{
    #region Injection

    /// <summary>
    /// Validation, view params, navigation and messenger go to the base edit view model. Every
    /// other parameter is either stored in a field or exposed through a panel property, so each
    /// dependency is fixed when the view model is created.
    /// </summary>
    public PickOrderEditViewModel(IValidationManager validationManager,
       ViewParams viewParams,
       NavigationManager navigationManager,
       Messenger messenger,
       PickOrderService service,
       WarehouseService warehouseService,
       UserService userService,
       PickOrderPrintService pickOrderPrintService,
       ITransactionNavigationHelper transactionNavigationHelper,
       MessageDialog messageDialog,
       LocationTagsController locationTagsController,
       CompanySettingsProvider companySettingsProvider,
       NavigationExplorer navigationExplorer,
       ShipOrderService shipOrderService,
       OrderListViewItemsPanelViewModel saleOrderListViewItemsPanelViewModel,
       BulkIncreasePickOrderItemsPanelViewModel bulkBulkIncreasePickOrderItemsPanelViewModel,
       ScanItemsDetailedPanelViewModel scanItemsDetailedPanelViewModel,
       UnreserveOrderItemsPanelViewModel unreserveOrderItemsPanelViewModel,
       ShipOrderItemService shipOrderItemService,
       PickOrderItemService pickOrderItemService,
       IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
       ScanLogService scanLogService,
       AttachFilesListViewModel attachFilesListViewModel,
       ColumnSelectorViewModel columnSelector,
       ShipOrderPrintManager shipOrderPrintManager,
       ShipOrderLabelPrintHelper shipOrderLabelPrintHelper,
       PalletService palletService,
       IFormBuilderSettingsManager formBuilderSettingsManager,
       ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
       SaleOrderActionsManagerPanelViewModel saleOrderActionsManagerPanelViewModel,
       SecurityManager securityManager,
       DynamicDictionaryService dynamicDictionaryService,
       PickOrderFlipLotsPanelViewModel pickOrderFlipLotsPanelViewModel,
       ISendNotificationManager sendNotificationManager,
       ShipOrderQuickViewPanelViewModel shipOrderQuickViewDetailedPanel,
       PickOrderSubstituteItemsPanelViewModel substituteItemsPanelViewModel,
       SaleOrderItemService saleOrderItemService,
       PrintStationService printStationService,
       TransactionLogsDetailedPanelViewModel transactionLogsDetailedPanelViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _service = service;
        _warehouseService = warehouseService;
        _userService = userService;
        _pickOrderPrintService = pickOrderPrintService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _messageDialog = messageDialog;
        _locationTagsController = locationTagsController;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _shipOrderService = shipOrderService;
        _shipOrderItemService = shipOrderItemService;
        _updateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;
        _scanLogService = scanLogService;
        _shipOrderPrintManager = shipOrderPrintManager;
        _shipOrderLabelPrintHelper = shipOrderLabelPrintHelper;
        _palletService = palletService;
        _securityManager = securityManager;
        _dynamicDictionaryService = dynamicDictionaryService;
        _saleOrderItemService = saleOrderItemService;
        _printStationService = printStationService;

        UnreserveOrderItemsPanelViewModel = unreserveOrderItemsPanelViewModel;
        // The handler is added right after the panel is stored, so a save in the unreserve panel
        // calls back here. The list-items, bulk-increase, scan, flip-lots and sale-order-actions
        // panels below are wired the same way.
        UnreserveOrderItemsPanelViewModel.Saved.Add(UnreserveOrderItemsPanelViewModel_Saved);

        OrderListViewItemsPanelViewModel = saleOrderListViewItemsPanelViewModel;
        OrderListViewItemsPanelViewModel.Saved.Add(SaleOrderListViewItemsPanelViewModel_Saved);

        BulkIncreasePickOrderItemsPanel = bulkBulkIncreasePickOrderItemsPanelViewModel;
        BulkIncreasePickOrderItemsPanel.Saved.Add(BulkIncreasePickOrderItemsPanel_Saved);

        ScanItemsDetailedPanelViewModel = scanItemsDetailedPanelViewModel;
        ScanItemsDetailedPanelViewModel.Saved.Add(ScanItemsDetailedPanelViewModelOnAddedItems);

        PickOrderFlipLotsPanelViewModel = pickOrderFlipLotsPanelViewModel;
        _sendNotificationManager = sendNotificationManager;
        PickOrderFlipLotsPanelViewModel.Saved.Add(PickOrderFlipLotsPanelViewModel_Saved);

        // The substitute items panel is passed to InitSubstituteItemsPanel instead of being
        // assigned and subscribed inline like the other panels.
        InitSubstituteItemsPanel(substituteItemsPanelViewModel);

        SaleOrderActionsManagerPanelViewModel = saleOrderActionsManagerPanelViewModel;
        SaleOrderActionsManagerPanelViewModel.Saved.Add(SaleOrderActionsManagerPanelViewModel_Saved);

        _pickOrderItemService = pickOrderItemService;
        AttachFilesList = attachFilesListViewModel;
        ColumnSelector = columnSelector;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
        ShipOrderQuickViewDetailedPanel = shipOrderQuickViewDetailedPanel;
        _transactionLogsDetailedPanel = transactionLogsDetailedPanelViewModel;


        // _serialNumbers is readonly and built here around SerialNumbersSource, so the same
        // wrapper instance stays for the life of this view model.
        _serialNumbers = new AsyncSerialNumbers(SerialNumbersSource);
    }

    #endregion

    #region Fields

    /// <summary>
    /// Service references are readonly and can be assigned only in the constructor. The
    /// panel-backing fields further down are not readonly and are written through private setters.
    /// </summary>
    private readonly PickOrderService _service;
    private readonly WarehouseService _warehouseService;
    private readonly UserService _userService;
    private readonly PickOrderPrintService _pickOrderPrintService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly MessageDialog _messageDialog;
    private readonly LocationTagsController _locationTagsController;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ShipOrderService _shipOrderService;
    private readonly PickOrderItemService _pickOrderItemService;
    private readonly ShipOrderItemService _shipOrderItemService;
    private readonly ScanLogService _scanLogService;
    private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;
    private readonly ShipOrderPrintManager _shipOrderPrintManager;
    private readonly ShipOrderLabelPrintHelper _shipOrderLabelPrintHelper;
    private readonly PalletService _palletService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly SecurityManager _securityManager;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly SaleOrderItemService _saleOrderItemService;
    private readonly PrintStationService _printStationService;
    private TransactionLogsDetailedPanelViewModel _transactionLogsDetailedPanel;
    private ColumnSelectorViewModel _columnSelector;    
    private readonly AsyncSerialNumbers _serialNumbers;
    private bool _isPickedQtyLostFocus;
    private bool _hasSerializedItem;
    private PickOrderModel _mergedOrder;
    private bool _isAllowUpdate;
    private bool _backToParentWindow;
    private CompanySettingsDto _settings;
    private ObservableRangeCollection<PickOrderItemViewModel> _items;
    private PickOrderItemViewModel _selectedItem;
    private string _searchQuery;
    private SaleOrderActionsManagerPanelViewModel _saleOrderActionsManagerPanelViewModel;
    private ICollectionView _orderItemsView;

    private bool _isSortedByCategory;
    private bool _isLoadingCategorySort;
    private Dictionary<long, int> _categorySortOrderMap;
    private ObservableRangeCollection<NameDto> _warehouses;
    private ObservableRangeCollection<UserListItemDto> _users;
    private bool _showRouteInfo;
    private string _routeNumber;
    private decimal? _stopNumber;
    private bool _pickOrderAddNotProcessedShipOrderItems;
    private string _statusDisplayName;
    private bool _pickOrderEnableCases;
    private bool _useCases;
    private bool _selectAll;
    private ObservableRangeCollection<UserListItemDto> _checkers;
    private ObservableRangeCollection<ItemPickStatus> _itemStatuses;
    private List<ItemPickStatus> _selectedItemStatuses;
    private ObservableRangeCollection<PickOrderItemVerifiedFilter> _verifiedStatuses;
    private List<PickOrderItemVerifiedFilter> _selectedVerifiedStatuses;

    #endregion

    #region Properties

    /// <summary>
    /// The command can run only while UseCases is true. BulkRoundUp then calls Roundup on every
    /// line in Items and does not skip empty lines, whereas RoundUpItem does skip them.
    /// </summary>
    public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp,
        () => UseCases);

    /// <summary>
    /// The async command takes the line as its parameter, and RoundUpItem returns a bool telling
    /// whether the lost-focus check let it proceed.
    /// </summary>
    public AsyncDelegateCommand<PickOrderItemViewModel> RoundUpItemCommand => GetAsyncCommand(
        () => RoundUpItemCommand, RoundUpItem);

    /// <summary>
    /// The typed parameter lets the view bind the chosen line directly. RoundUpSelectedItem ignores
    /// a null parameter.
    /// </summary>
    public DelegateCommand RoundUpSelectedItemCommand => GetCommand<DelegateCommand, PickOrderItemViewModel>(
        () => RoundUpSelectedItemCommand, RoundUpSelectedItem);

    /// <summary>
    /// CanUnReserveItem decides availability, so the button is disabled when no reserved, non-empty
    /// line is ticked or selected.
    /// </summary>
    public DelegateCommand UnReserveOrderItemCommand => GetCommand(() => UnReserveOrderItemCommand,
        UnReserveItem, CanUnReserveItem);

    /// <summary>
    /// The setter is private and is used once in the constructor, before the Saved handler is
    /// attached.
    /// </summary>
    public SaleOrderActionsManagerPanelViewModel SaleOrderActionsManagerPanelViewModel
    {
        get => _saleOrderActionsManagerPanelViewModel;
        private set => _saleOrderActionsManagerPanelViewModel = value;
    }

    /// <summary>
    /// Builds the target set from the ticked lines in OrderItemsView, falling back to SelectedItem
    /// alone when nothing is ticked. Returns true if any target is non-empty and reserved. Example:
    /// no ticks and SelectedItem is a non-empty line with IsNotReservedItem false gives true. The
    /// same line with IsNotReservedItem true gives false.
    /// </summary>
    private bool CanUnReserveItem()
    {
        // Returns false early when there are no lines or no view, so the view is never enumerated
        // while null.
        if (Items == null || Items.Count == 0 || OrderItemsView == null) return false;

        // Enumerating the ICollectionView yields the items the view currently presents, so lines
        // hidden by its filter are not counted even if they are ticked.
        List<PickOrderItemViewModel> itemsForUnreserve = OrderItemsView.OfType<PickOrderItemViewModel>().Where(x => x.Selected).ToList();
        if (itemsForUnreserve.Count == 0 && SelectedItem != null)
            itemsForUnreserve.Add(SelectedItem);

        if (itemsForUnreserve.Count > 0)
            return itemsForUnreserve.Any(x => x.IsEmptyItem == false && x.Model.IsNotReservedItem == false);
        return false;
    }

    /// <summary>
    /// Rounds each line in Items in list order. There is no return value and no check of UseCases
    /// beyond the command's own can-execute.
    /// </summary>
    private void BulkRoundUp()
    {
        foreach (var pickOrderItemViewModel in Items)
        {
            pickOrderItemViewModel.Roundup();
        }
    }

    /// <summary>
    /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
    /// </summary>
    private void RoundUpSelectedItem(PickOrderItemViewModel item)
    {
        item?.Roundup();
    }

    /// <summary>
    /// Returns false with no rounding when LostFocusHelper reports an incorrect text-edit lost
    /// focus. Otherwise it returns true whether or not rounding happened.
    /// </summary>
    private async Task<bool> RoundUpItem(PickOrderItemViewModel item)
    {
        if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
        {
            return false;
        }

        // Rounding needs all three conditions: cases are in use, automatic round-up is on, and the
        // line is not an empty placeholder line.
        if (UseCases && AutomaticallyRoundUpQty && !item.IsEmptyItem)
        {
            // Roundup runs one second after the command starts, not immediately.
            await Task.Delay(1000);
            item.Roundup();
        }

        return true;
    }

    /// <summary>
    /// Runs after the sale order actions panel saves. It reads the actions stored under
    /// "ActionsManagerResult" in ViewParams, unreserves the matching pick order lines on the
    /// server, then reloads through RefreshInternal.
    /// </summary>
    private async void SaleOrderActionsManagerPanelViewModel_Saved(object sender, EventArgs e)
    {
        var actionManagerResult = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult");
        var actions = actionManagerResult?.ToList();

        // With no actions, or a missing result, nothing is sent to the server and no refresh
        // happens.
        if (actions == null || !actions.Any())
            return;

        var selectedItems = OrderItemsView.OfType<PickOrderItemViewModel>().Where(x => x.Selected).ToList();
        // Uses the same target rule as CanUnReserveItem: ticked lines first, otherwise the
        // selected line alone.
        if (selectedItems.Count == 0 && SelectedItem != null)
            selectedItems.Add(SelectedItem);

        // Keeps only non-empty, reserved lines linked to exactly one sale order item, so the first
        // linked id below is that line's only link.
        selectedItems = selectedItems.Where(x => x.IsEmptyItem == false && x.Model.SaleOrderItemIds != null &&
                                                 x.Model.SaleOrderItemIds.Count == 1 && x.Model.IsNotReservedItem == false).ToList();

        // The ObjectId of each action is treated as a sale order item id. Distinct removes repeats
        // when several actions target the same item.
        var actionsOrderItems =
            actions.Select(x => x.ObjectId).Distinct().ToList();

        var pickOrderItemsForUnreserve = new List<long>();
        foreach (var pickOrderItem in selectedItems)
        {
            // A line is chosen when an action targets its single sale order item. Example: actions
            // on ObjectIds {10, 12} and lines linked to [10], [11] and [12] give the pick order
            // ids of the first and third lines.
            var firstSaleOrderItemId = pickOrderItem.Model.SaleOrderItemIds.FirstOrDefault();
            if (actionsOrderItems.Contains(firstSaleOrderItemId))
            {
                pickOrderItemsForUnreserve.Add(pickOrderItem.Model.Id.GetValueOrDefault());
            }
        }

        // The server call is awaited before RefreshInternal, so the reload shows the lines after
        // they have been unreserved.
        await _pickOrderItemService.UnReserveLinkedOrderItems(pickOrderItemsForUnreserve);

        await RefreshInternal();
    }

	/// <summary>
	/// The location tags panel is created inline here, unlike the other panels, which come from the
	/// constructor.
	/// </summary>
	public LocationTagsPanelViewModel LocationTags { get; } = new LocationTagsPanelViewModel();

	public TransactionLogsDetailedPanelViewModel TransactionLogsDetailedPanel
	{
		get => _transactionLogsDetailedPanel;
		private set => _transactionLogsDetailedPanel = value;
	}

	/// <summary>
	/// Opens the logs panel with a NameDto carrying this pick order's Id and the PickOrder business
	/// object type, so the panel shows logs for this order.
	/// </summary>
	public DelegateCommand ShowLogsCommand => GetCommand(() => ShowLogsCommand,
		() => TransactionLogsDetailedPanel.Show(new NameDto
		{
			Id = Model.Id,
			BusinessObjectType = BusinessObjectType.PickOrder
		}));

    /// <summary>
    /// Warehouse lookup takes a SearchFilterModel parameter, as used by searchable selectors.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand,
        SearchWarehouses);

    public DelegateCommand OpenRelatedOrderCommand => GetCommand(() => OpenRelatedOrderCommand, OpenRelatedOrder);
    /// <summary>
    /// Pick, pick-and-assign-pallet, pick-and-split and pick-and-ship all share CanPick, so they
    /// are enabled or disabled together. Each receives the BaseChildControl passed as the command
    /// parameter.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> PickCommand =>
        GetAsyncCommand(() => PickCommand, Pick, CanPick);

    public AsyncDelegateCommand<BaseChildControl> PickAndAssignPalletCommand =>
        GetAsyncCommand(() => PickAndAssignPalletCommand, PickAndAssignPallet, CanPick);

    public AsyncDelegateCommand<BaseChildControl> PickAndSplitCommand =>
        GetAsyncCommand(() => PickAndSplitCommand, PickAndSplit, CanPick);
    public AsyncDelegateCommand<BaseChildControl> PickAndShipCommand =>
        GetAsyncCommand(() => PickAndShipCommand, PickAndShip, CanPick);

    /// <summary>
    /// SendToQC and SaveDraftAndSendToQC share CanSendToQC, so both QC hand-off buttons follow one
    /// rule.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SendToQCCommand =>
        GetAsyncCommand(() => SendToQCCommand, SendToQC, CanSendToQC);

    /// <summary>
    /// Starting the check has its own gate, CanStartChecking, separate from the verification save
    /// and complete checks.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> StartCheckingCommand =>
        GetAsyncCommand(() => StartCheckingCommand, StartChecking, CanStartChecking);


    /// <summary>
    /// SaveVerification and SaveDraftAndSendBack share CanSaveVerification, so sending back is
    /// allowed under the same conditions as saving verification.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveVerificationCommand =>
        GetAsyncCommand(() => SaveVerificationCommand, SaveVerification, CanSaveVerification);

    /// <summary>
    /// Completing verification is gated separately by CanCompleteVerification, so it can be
    /// disabled while saving is still allowed.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> CompleteVerificationCommand =>
        GetAsyncCommand(() => CompleteVerificationCommand, CompleteVerification, CanCompleteVerification);

    public AsyncDelegateCommand<BaseChildControl> SaveDraftAndSendToQCCommand =>
        GetAsyncCommand(() => SaveDraftAndSendToQCCommand, SaveDraftAndSendToQC, CanSendToQC);

    public AsyncDelegateCommand<BaseChildControl> SaveDraftAndSendBackCommand =>
        GetAsyncCommand(() => SaveDraftAndSendBackCommand, SaveDraftAndSendBack, CanSaveVerification);

    #endregion
}
