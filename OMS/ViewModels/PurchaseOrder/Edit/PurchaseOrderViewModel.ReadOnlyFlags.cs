/*
 * Holds the state of the purchase order edit view model, the services it works through and the
 * commands its view binds to. Every service and helper is held in a readonly field. Each command
 * property pairs an execute method of this class with an optional can-execute method or lambda.
 * The private flags behind CanVoidOrder, CanVoidItems and CanDeleteOrder are exposed through
 * getter-only properties. The plain void action goes through the shared void routine, with Close
 * passed as the next action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using MireDex.Client.Commands;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Workspace.Project;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
                                             IAddVendorItemsViewModel,
                                             IBaseViewModel,
                                             ISyncEntityViewModel,
                                             IIdModel,
                                             IContainsMarkerDetailedPanel,
                                             IInvoiceDetailedPanelParent,
                                             IHandleEscOrder,
                                             IAskAndQuickSaveViewModel<PurchaseOrderModel>
{
    #region Private variables

    /// <summary>
    /// These services and helpers are readonly, so each reference is fixed once construction
    /// finishes. Any per-order state lives in the mutable fields further down, not here.
    /// </summary>
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly PaymentTermService _paymentTermService;
    private readonly SaleOrderService _saleOrderService;
    private readonly DialogHelper _dialogHelper;
    private readonly AddressMapper _addressMapper;
    private readonly ReportsPrintService _reportsPrintService;
    private readonly UserTaskService _userTaskService;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly ECommerceChannelService _eCommerceChannelService;
    private readonly PurchaseOrderSplitManager _purchaseOrderSplitManager;
    private readonly AllocationManagerService _allocationManagerService;
    private readonly OrderChecklistManager _orderChecklistManager;
    private readonly HotKeysService _hotKeysService;
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
    private readonly LabelService _labelService;
    private readonly OrderChecklistService _orderChecklistService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    /// <summary>
    /// This command object is held directly as a field. It is not built through GetCommand like the
    /// public command properties below.
    /// </summary>
    private readonly RefreshPurchaseOrderItemsCommand _refreshPurchaseOrderItemsCommand;
    private readonly BillPrintService _billPrintService;
    private readonly AddressManager _addressManager;
    private readonly VendorRoutingZonePrefill _vendorRoutingZonePrefill;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly IPurchaseOrderBoxLabelAdapter _boxLabelAdapter;
    private readonly MessageDialog _messageDialog;
    private readonly VendorService _vendorService;
    private readonly ItemService _itemService;
    private readonly PurchaseOrderPrintService _purchaseOrderPrintService;
    private readonly PurchaseOrder3PlPrintService _purchaseOrder3PlPrintService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly TruckTypeService _truckTypeService;
    private readonly ZoneService _zoneService;
    private readonly FileStorageService _fileStorageService;
    private readonly SecurityManager _securityManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly PurchaseOrderInitManager _purchaseOrderInitManager;
    private readonly PurchaseOrderUtilsManager _purchaseOrderUtilsManager;
    private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ISuppressViewModelManager _suppressViewModelManager;
    private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
    private readonly WarehouseService _warehouseService;
    private readonly PurchaseOrderItemService _purchaseOrderItemService;
    private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly IErrorsResultProvider _errorsResultProvider;
    private readonly AddTruckTypeProvider _truckTypeProvider;
    private readonly DocumentTagService _documentTagService;
    private readonly AttentionNeededReasonService _attentionNeededReasonService;
    private readonly DocumentTagAttentionController _tagAttentionController;
    private readonly IExcelHelper _excelHelper;
    #endregion

    #region Private properties

    /// <summary>
    /// These are the backing values for CanVoidOrder, CanVoidItems and CanDeleteOrder. Those
    /// properties have no setter, so only code inside this class can change these flags.
    /// </summary>
    private bool _canVoidOrder;
    private bool _canVoidItems;
    private bool _canDeleteOrder;
    private bool _isOpeningBoxLabel;
    private PurchaseOrderItemShortModel _savedItem;

    /// <summary>
    /// This is a public constant, so other code can read it. C# copies const values into every
    /// caller at compile time, so changing it means rebuilding any callers in other assemblies.
    /// </summary>
    public const int EmptyItemsCount = 35;

    private ObservableRangeCollection<VendorListDto> _vendors;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<NameDto> _truckTypes;
    private ObservableRangeCollection<NameDto> _zones;
    private ObservableCollection<PresetTimeSettingDto> _resetTimes;
    private ObservableCollection<PresetDaySettingDto> _presetDays;
    private ObservableCollection<PresetTimeSettingDto> _confirmedResetTimes;
    private ObservableCollection<PresetDaySettingDto> _confirmedPresetDays;
    private bool _isView;
    private bool _useConsignment;
    private VendorListDto _savedVendor;
    private CompanyInfoSettingDto _selectedVendorCompanyInfo;
    private bool _isVendorPoNumberRequired;
    private bool _isVendorPoNumberUnique;
    private string _searchQuery;
    private bool _isChanged;
    private bool _isChangedNotesAndDescriptions;
    private bool _isSorted;
    private bool _canShowChannels;
    private ObservableCollection<LabelDto> _labels;
    private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
    private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
    private TransactionPanelViewModel _transactionPanel;
    private ObservableCollection<VendorContactCardShortModel> _contactCards;
    /// <summary>
    /// Despite the singular name, this is a collection. It can hold zero, one or several contact
    /// cards.
    /// </summary>
    private ObservableCollection<VendorContactCardShortModel> _selectedContactCard;
    private bool _infoTabHasErrors;
    private bool _itemsTabHasErrors;
    private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
    private DocumentTagDto _selectedTag;
    private bool _suppressTagAssign;
    private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
    private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
    private bool _suppressAttentionNeededReasonAssign;
    private bool _selectAll;
    private bool _selectAllExpenses;
    private bool _useCartons;
    private OrderDateSettingsModel _orderDateSettings;
    private bool _canShowReservedToStock;
    private List<BrandDto> _brands;
    private List<NameDescriptionDto> _categories;
    private bool _showReceiveQty;
    private bool _showReturnQty;
    private ObservableRangeCollection<PaymentTermDto> _paymentTerms;
    /// <summary>
    /// Sorting, filtering or grouping applied through an ICollectionView changes only what bound
    /// controls display. The order of the source collection stays untouched.
    /// </summary>
    private ICollectionView _orderItemsView;
    private bool _isOpenTasksWebPopupOpen;
    private bool _canReceiveWithCreateInvoice;
    private EntitySyncStatus _syncStatus;
    /// <summary>
    /// The type is nullable, so null means no sync date is recorded. This avoids using a default
    /// DateTime as a marker.
    /// </summary>
    private DateTime? _lastSyncDate;
    private bool _canViewItemAmountColumn;
    private bool _askAboutAutoSaveBeforeEmailAndPrintPurchaseOrder;
    private ObservableCollection<PurchaseOrderExpenseViewModel> _expenses;
    private bool _itemsRadioButtonIsChecked;
    private bool _expensesRadioButtonIsChecked;
    private long _itemsCount;
    private long _expensesCount;
    /// <summary>
    /// The expenses get their own ICollectionView, separate from the one for the order items.
    /// Sorting or filtering one list does not affect the other.
    /// </summary>
    private ICollectionView _expensesView;
    private PurchaseOrderExpenseViewModel _selectedExpense;
    private ObservableRangeCollection<OrderChecklistDto> _checklists;
    private bool _enabledBrandsValidation;
    private bool _insertHeaderLineOnPurchaseOrder;
    private IList<ProjectShortDto> _projects;
    private PurchaseOrderEditTabMenu _selectedTabMenu;
    private ObservableRangeCollection<PurchaseOrderPaymentTermOrderViewModel> _relatedPaymentTermOrders;
    private OrderPaymentTermInfoModel _paymentTermInfo;

    /// <summary>
    /// This constant is private, so changing its value affects only code inside this class.
    /// </summary>
    private const int ImportBatchConcurrency = 8;

    #endregion

    #region Public properties

    /// <summary>
    /// Each command property is expression-bodied, so GetCommand runs on every read of the
    /// property. The call receives an expression naming the property itself, the execute method
    /// and, where one is given, a can-execute method.
    /// </summary>
    public DelegateCommand ConvertToDraftCommand => GetCommand(() => ConvertToDraftCommand, ConvertToDraft);

    public DelegateCommand OpenProfitAndLossCommand => GetCommand(() => OpenProfitAndLossCommand, OpenProfitAndLoss);

    /// <summary>
    /// Deleting and voiding items are gated by CanDeleteItem and CanVoidItem. Under ICommand
    /// semantics, a bound control uses the predicate's result to enable or disable itself.
    /// </summary>
    public DelegateCommand DeleteOrderItemCommand => GetCommand(() => DeleteOrderItemCommand, DeleteOrderItem, CanDeleteItem);

    public DelegateCommand VoidOrderItemCommand => GetCommand(() => VoidOrderItemCommand, VoidOrderItem, CanVoidItem);

    /// <summary>
    /// This overload declares BaseChildControl as the command parameter type, so the value the view
    /// passes reaches DeleteOrder as that type.
    /// </summary>
    public DelegateCommand DeleteOrderCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteOrderCommand, DeleteOrder);

    /// <summary>
    /// This declaration passes no can-execute predicate, so the command itself does not consult
    /// CanVoidOrder.
    /// </summary>
    public DelegateCommand VoidOrderCommand => GetCommand(() => VoidOrderCommand, VoidOrder);

    public DelegateCommand CloseOrderCommand => GetCommand(() => CloseOrderCommand, CloseOrder);

    /// <summary>
    /// Bulk creation runs only when CanBulkCreate allows it.
    /// </summary>
    public DelegateCommand BulkCreateCommand => GetCommand(() => BulkCreateCommand, BulkCreate, CanBulkCreate);

    public DelegateCommand DeleteExpenseCommand => GetCommand(() => DeleteExpenseCommand, DeleteExpense, CanDeleteExpense);

    /// <summary>
    /// The lambda reads UseCartons each time it is evaluated, so the command follows the current
    /// carton setting rather than the value at creation. A bound control refreshes its enabled
    /// state only when can-execute is queried again.
    /// </summary>
    public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp,
                                                            canExecute: () => UseCartons);
    /// <summary>
    /// This is an async command whose parameter type is PurchaseOrderItemViewModel. It hands that
    /// item to RoundUpItem.
    /// </summary>
    public AsyncDelegateCommand<PurchaseOrderItemViewModel> RoundUpItemCommand => GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderItemViewModel>, PurchaseOrderItemViewModel>(() => RoundUpItemCommand, RoundUpItem);

    /// <summary>
    /// The setter is private, so only this class can replace the panel. Bindings keep reading
    /// whichever instance was assigned last.
    /// </summary>
    public PurchaseOrderActionsManagerPanelViewModel ActionsManagerPanel { get; private set; }

    public DelegateCommand CopyCommand => GetCommand(() => CopyCommand, Copy, CanCopy);

    /// <summary>
    /// The method group CanSplitByItems is bound to the manager instance each time this getter
    /// runs. _purchaseOrderSplitManager must therefore already be assigned before a binding first
    /// reads SplitCommand.
    /// </summary>
    public DelegateCommand SplitCommand => GetCommand(() => SplitCommand, Split, _purchaseOrderSplitManager.CanSplitByItems);

    /// <summary>
    /// Viewing vendor items is gated by CanViewVendorItems, which is passed through the named
    /// canExecute argument.
    /// </summary>
    public DelegateCommand ViewVendorItemsCommand => GetCommand(() => ViewVendorItemsCommand, ViewVendorItems, canExecute: CanViewVendorItems);

    /// <summary>
    /// This typed overload fixes the command parameter as PurchaseOrderItemViewModel.
    /// ShowItemMarkerWizard and CanShowItemMarkerWizard work with that item type.
    /// </summary>
    public DelegateCommand ShowItemMarkerWizardCommand => GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => ShowItemMarkerWizardCommand, ShowItemMarkerWizard, CanShowItemMarkerWizard);

    /// <summary>
    /// These are plain getters over the private flags and raise no notification themselves. A
    /// binding sees a new value only after a property change is raised for the property's name.
    /// </summary>
    public bool CanVoidOrder => _canVoidOrder;

    public bool CanVoidItems => _canVoidItems;

    public bool CanDeleteOrder => _canDeleteOrder;

    /// <summary>
    /// Setting the item list cost is gated by CanSetItemListCost.
    /// </summary>
    public DelegateCommand SetItemListCostCommand => GetCommand(() => SetItemListCostCommand, SetItemListCost, CanSetItemListCost);

    /// <summary>
    /// This async command takes no parameter and runs SortByDimensions.
    /// </summary>
    public SimpleAsyncDelegateCommand SortByDimensionsCommand => GetAsyncCommand(() => SortByDimensionsCommand, SortByDimensions);

    #endregion

    /// <summary>
    /// Voids the whole order through the shared VoidOrderInternal routine, choosing Close as the
    /// next action. VoidOrderCommand reaches this method without any can-execute predicate in its
    /// declaration.
    /// </summary>
    private void VoidOrder()
    {
        // The void steps live in VoidOrderInternal, and only the next action is chosen here.
        // Passing a different ActionsManagerNextAction changes what follows the void without
        // touching the void logic itself.
        VoidOrderInternal(ActionsManagerNextAction.Close);
    }
}
