/*
 * Defines the purchase order edit view model's state, its command properties, and the actions that
 * act on the whole order. The fields hold the order's lookup lists, selection and display flags,
 * and the services and managers the view model calls. UpdateActionsStatuses reads Model.Status and
 * the statuses of the order items to set CanDeleteOrder, CanVoidOrder and CanVoidItems. It then
 * raises a change notice for CanUpdate. Delete, close, void and convert-to-draft each fill a
 * PurchaseOrderActionManagerInputModel from Model.Id, PurchaseOrderStatus, Number and IsDropShip
 * and pass it to ActionsManagerPanel.Show, so that panel must be assigned before any of them runs.
 * The profit and loss dialog gets the order id through ViewParams, which is written just before
 * the dialog opens.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using MireDex.Client.Commands;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor;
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
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.PurchaseOrder.Edit.PaymentTerms;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using System;

using AddressMapper = OMS.Remote.Mappers.AddressMapper;
using LocalizedStrings = OMS.Resources.Dictionary;




using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.Core.Base;
using OMS.Schedule.Helpers.Report;
using OMS.Models.Shared.Item;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Core.Base.Order;
using OMS.Controls.Helpers.HotKeys;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel, IBaseViewModel, ISyncEntityViewModel, IIdModel, IContainsMarkerDetailedPanel,
        IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        #region Private fields

        /// <summary>
        /// Backing fields for CanVoidOrder, CanVoidItems and CanDeleteOrder. UpdateActionsStatuses
        /// recomputes all three from the order and item statuses, so values set elsewhere last only
        /// until its next call.
        /// </summary>
        private bool _canVoidOrder;
        private bool _canVoidItems;
        private bool _canDeleteOrder;
        private bool _isView;
        private bool _isOpeningBoxLabel;
        private PurchaseOrderItemShortModel _savedItem;
        private bool _useConsignment;

        #endregion Private fields

        #region Public properties

        /// <summary>
        /// Every order action in this class passes its input model to this panel through Show. Only
        /// this class can assign it, so it must be set before any action command runs.
        /// </summary>
        public PurchaseOrderActionsManagerPanelViewModel ActionsManagerPanel { get; private set; }

        public const int EmptyItemsCount = 35;

        /// <summary>
        /// Setting the value goes through SetProperty with the backing field and a property
        /// expression, the same pattern CanVoidItems and CanDeleteOrder use. Bindings should
        /// therefore read this property rather than the field.
        /// </summary>
        public bool CanVoidOrder
        {
            get => _canVoidOrder;
            set => SetProperty(() => CanVoidOrder, ref _canVoidOrder, value);
        }

        public bool CanVoidItems
        {
            get => _canVoidItems;
            set => SetProperty(() => CanVoidItems, ref _canVoidItems, value);
        }

        public bool CanDeleteOrder
        {
            get => _canDeleteOrder;
            set => SetProperty(() => CanDeleteOrder, ref _canDeleteOrder, value);
        }

        #endregion Public properties

        #region Private fields

        /// <summary>
        /// Vendor selection state and the vendor PO number rules kept for the order being edited.
        /// </summary>
        private VendorListDto _savedVendor;
        private CompanyInfoSettingDto _selectedVendorCompanyInfo;
        private bool _isVendorPoNumberRequired;
        private bool _isVendorPoNumberUnique;

        private string _searchQuery;

        /// <summary>
        /// Two separate change flags: one for the order in general and one for notes and
        /// descriptions alone, so each kind of change can be tracked on its own.
        /// </summary>
        private bool _isChanged;
        private bool _isChangedNotesAndDescriptions;
        private bool _isSorted;

        private bool _canShowChannels;

        private ObservableCollection<LabelDto> _labels;

        /// <summary>
        /// Range collections for the lookup lists (vendors, warehouses, truck types, zones), so a
        /// whole list can be filled in a single range operation.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<NameDto> _truckTypes;
        private ObservableRangeCollection<NameDto> _zones;
        /// <summary>
        /// Readonly, unlike the lookup collections above, so the reference cannot be replaced after
        /// construction.
        /// </summary>
        private readonly VendorRoutingZonePrefill
            _vendorRoutingZonePrefill;

        /// <summary>
        /// Two pairs of preset time and day collections: one for the regular dates and one for the
        /// confirmed dates.
        /// </summary>
        private ObservableCollection<PresetTimeSettingDto> _resetTimes;
        private ObservableCollection<PresetDaySettingDto> _presetDays;
        private ObservableCollection<PresetTimeSettingDto> _confirmedResetTimes;
        private ObservableCollection<PresetDaySettingDto> _confirmedPresetDays;
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;

        /// <summary>
        /// The readonly services, helpers and managers below can be assigned only in a constructor
        /// or field initializer. The methods of this class reuse the same instances for the whole
        /// life of the view model.
        /// </summary>
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly PaymentTermService _paymentTermService;
        private readonly SaleOrderService _saleOrderService;
        private readonly DialogHelper _dialogHelper;
        private readonly AddressMapper _addressMapper;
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
        private readonly ReportsPrintService _reportsPrintService;

        private readonly SecurityManager _securityManager;
        private readonly UserTaskService _userTaskService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private readonly ECommerceChannelService _eCommerceChannelService;

        private readonly PurchaseOrderInitManager _purchaseOrderInitManager;
        private readonly PurchaseOrderUtilsManager _purchaseOrderUtilsManager;
        private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ISuppressViewModelManager _suppressViewModelManager;
        private readonly IExcelHelper _excelHelper;
        private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
        private readonly WarehouseService _warehouseService;
        private readonly PurchaseOrderItemService _purchaseOrderItemService;
        private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
        private readonly PurchaseOrderSplitManager _purchaseOrderSplitManager;
        private readonly AllocationManagerService _allocationManagerService;
        private readonly OrderChecklistManager _orderChecklistManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly IErrorsResultProvider _errorsResultProvider;
        private readonly HotKeysService _hotKeysService;
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly LabelService _labelService;
        private readonly OrderChecklistService _orderChecklistService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly RefreshPurchaseOrderItemsCommand _refreshPurchaseOrderItemsCommand;
        private readonly BillPrintService _billPrintService;
        private readonly AddressManager _addressManager;
        /// <summary>
        /// The transaction panel is the one reference in this block that is not readonly, so it can
        /// be replaced after construction.
        /// </summary>
        private TransactionPanelViewModel _transactionPanel;
        private readonly AddTruckTypeProvider _truckTypeProvider;
        #endregion Private fields

        #region Commands

        #region ConvertToDraftCommand

        /// <summary>
        /// This command has no can-execute predicate, so it is always enabled. ConvertToDraft
        /// performs its own check and refuses orders that have HasClt set.
        /// </summary>
        public DelegateCommand ConvertToDraftCommand => GetCommand(() => ConvertToDraftCommand, ConvertToDraft);

        #endregion ConvertToDraftCommand

        #region OpenProfitAndLossCommand

        public DelegateCommand OpenProfitAndLossCommand => GetCommand(() => OpenProfitAndLossCommand, OpenProfitAndLoss);

        #endregion OpenProfitAndLossCommand

        #region DeleteOrderItemCommand

        /// <summary>
        /// Enabled only while CanDeleteItem returns true. VoidOrderItemCommand below is gated the
        /// same way by CanVoidItem.
        /// </summary>
        public DelegateCommand DeleteOrderItemCommand => GetCommand(() => DeleteOrderItemCommand, DeleteOrderItem, CanDeleteItem);

        #endregion DeleteOrderItemCommand

        #region VoidOrderItemCommand

        public DelegateCommand VoidOrderItemCommand => GetCommand(() => VoidOrderItemCommand, VoidOrderItem, CanVoidItem);

        #endregion VoidOrderItemCommand

        #region DeleteOrderCommand

        /// <summary>
        /// The command's parameter type is BaseChildControl, which matches the signature of
        /// DeleteOrder.
        /// </summary>
        public DelegateCommand DeleteOrderCommand => GetCommand<DelegateCommand, BaseChildControl>(() => DeleteOrderCommand, DeleteOrder);

        #endregion DeleteOrderCommand

        #region VoidOrderCommand

        /// <summary>
        /// VoidOrderCommand and CloseOrderCommand have no can-execute predicate. Availability is
        /// instead exposed through CanVoidOrder and the other flags that UpdateActionsStatuses
        /// computes.
        /// </summary>
        public DelegateCommand VoidOrderCommand => GetCommand(() => VoidOrderCommand, VoidOrder);

        #endregion VoidOrderCommand

        #region CloseOrderCommand

        public DelegateCommand CloseOrderCommand => GetCommand(() => CloseOrderCommand, CloseOrder);

        #endregion CloseOrderCommand

        #region BulkCreateCommand

        public DelegateCommand BulkCreateCommand => GetCommand(() => BulkCreateCommand, BulkCreate, CanBulkCreate);

        #endregion BulkCreateCommand

        #region DeleteExpenseCommand

        public DelegateCommand DeleteExpenseCommand => GetCommand(() => DeleteExpenseCommand, DeleteExpense, CanDeleteExpense);

        #endregion DeleteExpenseCommand

        #region BulkRoundUpCommand

        /// <summary>
        /// The lambda reads UseCartons each time the command checks whether it can run, so bulk
        /// round-up is available only while cartons are in use.
        /// </summary>
        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, () => UseCartons);

        #endregion BulkRoundUpCommand

        #region RoundUpItemCommand

        /// <summary>
        /// The single-item round-up is async and takes the item view model as its parameter.
        /// RoundUpSelectedItemCommand is a plain DelegateCommand with the same parameter type.
        /// </summary>
        public AsyncDelegateCommand<PurchaseOrderItemViewModel> RoundUpItemCommand => GetAsyncCommand<AsyncDelegateCommand<PurchaseOrderItemViewModel>, PurchaseOrderItemViewModel>(() => RoundUpItemCommand, RoundUpItem);

        public DelegateCommand RoundUpSelectedItemCommand => GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);

        #endregion RoundUpItemCommand

        #region CopyCommand

        public DelegateCommand CopyCommand => GetCommand(() => CopyCommand, CopyPurchaseOrderDto, CanCopy);

        /// <summary>
        /// The server copies a saved order by its id, so an unsaved order cannot be copied.
        /// </summary>
        private bool CanCopy() => Model?.Id != null;

        #endregion CopyCommand

        #region SplitCommand

        /// <summary>
        /// Whether the order can be split is decided by the split manager's CanSplitByItems, not by
        /// this class.
        /// </summary>
        public DelegateCommand SplitCommand => GetCommand(() => SplitCommand, Split, _purchaseOrderSplitManager.CanSplitByItems);

        #endregion SplitCommand

        #region ViewVendorItemsCommand

        public DelegateCommand ViewVendorItemsCommand => GetCommand(() => ViewVendorItemsCommand, ViewVendorItems, CanViewVendorItems);

        #endregion ViewVendorItemsCommand

        #region ShowItemMarkerWizardCommand

        /// <summary>
        /// The marker wizard command takes the item view model as its parameter and is gated by
        /// CanShowItemMarkerWizard for that item.
        /// </summary>
        public DelegateCommand ShowItemMarkerWizardCommand => GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => ShowItemMarkerWizardCommand, ShowItemMarkerWizard, CanShowItemMarkerWizard);

        #endregion ShowItemMarkerWizardCommand

        #region SetItemListCostCommand

        public DelegateCommand SetItemListCostCommand => GetCommand(() => SetItemListCostCommand, SetItemListCost, CanSetItemListCost);

        #endregion SetItemListCostCommand

        #region SortByDimensionsCommand

        /// <summary>
        /// Async command with no can-execute predicate.
        /// </summary>
        public SimpleAsyncDelegateCommand SortByDimensionsCommand => GetAsyncCommand(() => SortByDimensionsCommand, SortByDimensions);

        #endregion SortByDimensionsCommand

        #endregion Commands

        #region Contact Cards

        private ObservableCollection<VendorContactCardShortModel> _contactCards;

        /// <summary>
        /// The selected contact card is held as a collection, so the selection can contain several
        /// cards or none.
        /// </summary>
        private ObservableCollection<VendorContactCardShortModel> _selectedContactCard;

        #endregion Contact Cards

        #region Validations

        /// <summary>
        /// Per-tab error flags for the info tab and the items tab. They can be shown separately
        /// from the order's other validation results.
        /// </summary>
        private bool _infoTabHasErrors;

        private bool _itemsTabHasErrors;

        /// <summary>
        /// Radio button state and counts for switching between the items list and the expenses
        /// list.
        /// </summary>
        private bool _itemsRadioButtonIsChecked;
        private bool _expensesRadioButtonIsChecked;
        private long _itemsCount;
        private long _expensesCount;
        
        private ObservableCollection<PurchaseOrderExpenseViewModel> _expenses;
        
        #endregion Validations

        #region Document tags

        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        
        /// <summary>
        /// Suggestion lists and the current selection for document tags and attention-needed
        /// reasons. Each selection has its own suppress flag next to it.
        /// </summary>
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        
        private bool _suppressTagAssign;
        
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;

        #endregion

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
        /// Collection views over the order items and the expenses. Sorting and filtering can then
        /// be applied to the views without changing the underlying collections.
        /// </summary>
        private ICollectionView _orderItemsView;
        private bool _isOpenTasksWebPopupOpen;
        private bool _canReceiveWithCreateInvoice;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private bool _canViewItemAmountColumn;
        private bool _askAboutAutoSaveBeforeEmailAndPrintPurchaseOrder;
        private ICollectionView _expensesView;
        private PurchaseOrderExpenseViewModel _selectedExpense;
        private ObservableRangeCollection<OrderChecklistDto> _checklists;
        private bool _enabledBrandsValidation;
        private bool _insertHeaderLineOnPurchaseOrder;

        private IList<ProjectShortDto> _projects;

        private PurchaseOrderEditTabMenu _selectedTabMenu;
        private ObservableRangeCollection<PurchaseOrderPaymentTermOrderViewModel> _relatedPaymentTermOrders;
        private OrderPaymentTermInfoModel _paymentTermInfo;
        private decimal _amountDue;

        #region Commands

        private const int ImportBatchConcurrency = 8;
        #endregion

        #region Order actions

        /// <summary>
        /// Example: status New gives CanDeleteOrder true and both void flags false, because New is
        /// not one of the three statuses checked in the else branch. Status PartialReceived with
        /// three items, one of them PartiallyReceived, gives a count of 1. CanVoidOrder is then
        /// false while CanVoidItems stays true. Approved, Confirmed and PendingApproval each set
        /// both void flags to true.
        /// </summary>
        public void UpdateActionsStatuses()
        {
            CanDeleteOrder = Model.Status == PurchaseOrderStatus.New;
            if (Model.Status == PurchaseOrderStatus.PartialReceived)
            {
                // A partially received order can be voided as a whole only when no item is
                // Received or PartiallyReceived. Individual items can still be voided in either
                // case.
                CanVoidOrder = OrderItems.Count(x => x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.Received
                                                     || x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.PartiallyReceived) == 0;
                CanVoidItems = true;
            }
            else
            {
                // The chained assignment gives both flags the same value.
                CanVoidOrder = CanVoidItems = Model.Status == PurchaseOrderStatus.PendingApproval
                                              || Model.Status == PurchaseOrderStatus.Confirmed
                                              || Model.Status == PurchaseOrderStatus.Approved;
            }
            // CanUpdate is announced last so that bindings re-read it after all three flags have
            // their new values.
            RaisePropertyChanged(() => CanUpdate, false, true);
        }

        /// <summary>
        /// Starts a DeleteDraft action through the panel, titled with the order Number. When it
        /// finishes, the panel closes the window.
        /// </summary>
        private void DeleteOrder(BaseChildControl window)
        {
            var inputModel = new PurchaseOrderActionManagerInputModel
            {
                PurchaseOrderId = Model.Id,
                PurchaseOrderStatus = PurchaseOrderStatus,
                ItemName = Number,
                Action = ActionType.DeleteDraft,
                ActionDisplayName = string.Format(LocalizedStrings.t_deletePOActionManagerTitle, Number),
                NextAction = ActionsManagerNextAction.CloseWindow,
                DropShip = IsDropShip
            };
            ActionsManagerPanel.Show(inputModel);
        }

        /// <summary>
        /// Close follows the same panel flow as delete, with the CloseOrderItem action and CloseWindow
        /// afterwards.
        /// </summary>
        private void CloseOrder()
        {
            var inputModel = new PurchaseOrderActionManagerInputModel
            {
                PurchaseOrderId = Model.Id,
                PurchaseOrderStatus = PurchaseOrderStatus,
                ItemName = Number,
                Action = ActionType.CloseOrderItem,
                ActionDisplayName = string.Format(LocalizedStrings.t_closePOActionManagerTitle, Number),
                NextAction = ActionsManagerNextAction.CloseWindow,
                DropShip = IsDropShip
            };
            ActionsManagerPanel.Show(inputModel);
        }

        /// <summary>
        /// Voiding from the command always closes the window afterwards. The next action is a
        /// parameter of VoidOrderInternal so that each caller can choose what the panel does once
        /// the void completes.
        /// </summary>
        private void VoidOrder()
        {
            VoidOrderInternal(ActionsManagerNextAction.CloseWindow);
        }

        private void VoidOrderInternal(ActionsManagerNextAction nextAction)
        {
            // Voiding is sent to the panel as ActionType.CancelOrder. The title comes from the
            // void resource string formatted with Number.
            var inputModel = new PurchaseOrderActionManagerInputModel
            {
                PurchaseOrderId = Model.Id,
                PurchaseOrderStatus = PurchaseOrderStatus,
                Action = ActionType.CancelOrder,
                ItemName = Number,
                ActionDisplayName = string.Format(LocalizedStrings.t_voidPOActionManagerTitle, Number),
                NextAction = nextAction,
                DropShip = IsDropShip
            };
            ActionsManagerPanel.Show(inputModel);
        }

        private void OpenProfitAndLoss()
        {
            // The dialog reads the id from ViewParams, so the id is written before the dialog
            // opens. The order must be saved, because Value on a null Id throws
            // InvalidOperationException.
            ViewParams["Id"] = Model.Id.Value;
            _navigationExplorer.ShowPurchaseOrderProfitAndLossDialog();
        }

        private void ConvertToDraft()
        {
            // An order with HasClt set only shows an OK message, and the method returns before the
            // panel is shown.
            if (Model.HasClt)
            {
                _messageDialog.Show(LocalizedStrings.mPoWithSltCantBeConvertedToDraft, MessageBoxButton.OK);
                return;
            }

            // The panel receives ActionType.MarkCompleteOrder for this conversion. Its next action
            // is Reload rather than CloseWindow, so the view stays open and shows the order in its
            // new state.
            var inputModel = new PurchaseOrderActionManagerInputModel
            {
                PurchaseOrderId = Model.Id,
                PurchaseOrderStatus = PurchaseOrderStatus,
                Action = ActionType.MarkCompleteOrder,
                ItemName = Number,
                ActionDisplayName = string.Format(LocalizedStrings.t_convertOrderToDraftActionManagerTitle, Number),
                NextAction = ActionsManagerNextAction.Reload,
                DropShip = IsDropShip
            };
            ActionsManagerPanel.Show(inputModel);
        }

        #endregion Order actions
    }
}
