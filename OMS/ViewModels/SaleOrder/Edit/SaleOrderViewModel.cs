/*
 * Holds the field state shared across the partial sale order edit view model and adds its
 * past-due, account-lock, order-lock and customer approval behaviour. The past-due card is filled
 * on demand from the sale order service's hold detail, and it is cleared again if that load fails.
 * The account-lock banner lookup carries a generation number that rises with each call, including
 * calls that clear the banner. Lock details are mapped onto the two banners through
 * AccountLockBannerBuilder, with CustomerAccountVerificationCommand as the override action.
 * Acknowledgement checks go to the acknowledge manager and are skipped while
 * SuppressPropertyChange is set, and removing a customer approval ends with a full refresh of the
 * order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using Nest;
using OMS.Navigation;
using OMS.Utils;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.PaymentTerm;
using OMS.Models.Shared.PresetSettings;
using OMS.Models.Shared.OrderPaymentTerm;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Models.Shared.Workspace.Project;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Schedule.Helpers.Report;
using OMS.Quoting.Services;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Edit.Commands;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init;
using OMS.ViewModels.SaleOrder.Edit.PaymentTerms;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.Domain.Models.SaleOrders;
using OMS.Utils.Extensions;
using OMS.Utils.Settings;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments;
using OMS.Shared.Common.Enums;
using OMS.Domain.Models.OrderPaymentTerms;
using OMS.Measurements.Services;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Managers.Tax.Interfaces;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.User;
using OMS.Remote.Mappers;
using OMS.Schedule.Shipping.Services;
using OMS.ViewModels.Core.Base.Order;
using OMS.Domain.Mappers.Orders;
using OMS.Models.Shared.SaleOrder.ProcessingRestrictions;
using OMS.Helpers.Report;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.Managers.Dictionaries;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.SaleOrder;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Customer.AccountLock.Helpers;
using OMS.Shared.Common.Extensions;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IPaymentBasedViewModel,
        IDiscountableOrderModel,
        IDiscountableOrder,
        IDiscountable,
        ICanAttachFileViewModel,
        ISaleOrderViewModel,
        IBaseViewModel,
        ICustomerHoldOrder,
        IContainsMarkerDetailedPanel,
        ISyncEntityViewModel,
        IIdModel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Backing fields for the past-due flag and its tooltip. Their properties raise change
        /// notification on every set.
        /// </summary>
        private bool _isRefreshedPastDue;
        private string _refreshedPastDueTooltip;
        /// <summary>
        /// Counter for account-lock banner lookups. It is bumped both when a lookup starts and when
        /// the banner is cleared for lack of a customer, so each lookup gets a higher number than
        /// any earlier one.
        /// </summary>
        private int _accountLockBarGeneration;
        private bool _isOpenTasksWebPopupOpen;
        private ContractLockStateDto _contractLockState;
        private decimal _contractLockDifference;
        private bool _isContractLocked;
        private bool _isContractLockOutOfBalance;
        private bool _hasContractLockChangesWithoutView;
        private SaleOrderItemModel _savedItem;
        private bool _copyQtyAndUomForItem;
        /// <summary>
        /// The readonly fields here and below can only be assigned during construction. After that
        /// they stay fixed for the life of this view model.
        /// </summary>
        private readonly SaleOrderQuoteRequestManager _saleOrderQuoteRequestManager;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly SaleOrderService _saleOrderService;
        private readonly ContractLockService _contractLockService;
        private readonly IContractLockBalanceHelper _contractLockBalanceHelper;
        private readonly IContractLockChangesHelper _contractLockChangesHelper;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly TaxItemsProvider _taxItemsProvider;
        private readonly TaxCodeService _taxCodeService;
        private readonly CustomerService _customerService;
        private readonly UnitOfMeasureManager _unitOfMeasureManager;
        private readonly SaleOrderItemActionsManager _saleOrderItemActionsManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly PaymentTermService _paymentTermService;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly ZoneService _zoneService;
        private readonly CountryService _countryService;
        private readonly ItemService _itemService;
        private readonly CreateSaleOrderItemViewModelsCommand _createSaleOrderItemViewModelsCommand;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly LabelService _labelService;
        private readonly ShipOrderPrintService _shipOrderPrintService;
        private readonly SaleOrderAcknowledgeManager _saleOrderAcknowledgeManager;
        private readonly AddressMapper _addressMapper;
        private readonly UserService _userService;
        private readonly CarrierService _carrierService;
        private readonly ShippingTypeService _shippingTypeService;
        private readonly AddressManager _addressManager;
        private readonly SaleOrderAlertProvider _saleOrderAlertProvider;
        private readonly UserTaskService _userTaskService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly CustomerCreditService _customerCreditService;
        private readonly SecurityManager _securityManager;
        private readonly SaleOrderCalculateManager _saleOrderCalculateManager;
        private readonly PaymentService _paymentService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly TaxCodeSettingService _taxCodeSettingService;
        private readonly DriverService _driverService;
        private readonly IArchiveItemManager _archiveItemManager;
        private readonly ISuppressViewModelManager _suppressViewModelManager;
        private readonly ICalculateSubtotalAmountHelper _calculateSubtotalAmountHelper;
        private readonly OrderChecklistService _orderChecklistService;
        private readonly CustomFieldService _customFieldService;
        private readonly CustomDictionaryService _customDictionaryService;
        private readonly DynamicDictionaryService _dynamicDictionaryService;
        private readonly ITaxSelector _taxSelector;
        private readonly OrderPaymentTermSettingsService _orderPaymentTermSettingsService;
        private readonly ShipOrderPrintManager _shipOrderPrintManager;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly ShipOrderReportService _shipOrderReportService;
        private readonly ItemShippingOrderService _itemShippingOrderService;
        private readonly ItemShippingPrintService _itemShippingPrintService;
        private readonly ShipOrderService _shipOrderService;
        private readonly DialogHelper _dialogHelper;
        private readonly EmailTemplateService _emailTemplateService;
        private readonly IEmailService _emailService;
        private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
        private readonly HoldOrderManager _holdOrderManager;
        private readonly SaleOrderEditAbilityManager _saleOrderEditAbilityManager;
        private ColumnSelectorViewModel _expensesColumnSelector;
        private bool _selectedAll;
        private bool _selectedAllExpenses;
        private string _searchQuery;
        private string _searchExpenseQuery;
        private bool _isView;
        private bool _isCustomerPoNumberUnique;
        /// <summary>
        /// Nullable, so "not set" stays distinct from an explicit false.
        /// </summary>
        private bool? _customerRequiresCustomerPo;
        private bool _isCustomerPoRequirementValidationSuppressed;
        private bool _isSaleOrderComparePricesShowing;
        private bool _hasItemDiscount;
        private bool _isSorted;
        private bool _canShowChannels;
        private bool _showPaymentsPanel;
        private CustomerShortDto _savedCustomer;
        private bool _expensesIsNotFullyApplied;
        private ICollectionView _orderItemsView;
        private bool _useCases;
        private ObservableCollection<ICustomDictionaryOrderSelectorViewModel> _customDictionaries;
        private ObservableCollection<ICustomFieldOrderSelectorViewModel> _customFields;
        private bool _hideCustomerNameOnShipToAddress;
        private ObservableCollection<ShippingTypeDto> _shippingTypes;
        private SaleOrderItemStatus? _status;
        private ObservableRangeCollection<SaleOrderItemStatus> _statuses;
        private ObservableRangeCollection<TaxItemDto> _taxItems;
        private bool _isVisibleInfoPanel;
        private bool _isValidInfoPanel;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<CustomerAddressDto> _shippingAddresses;
        private ObservableRangeCollection<OMS.Models.Shared.PaymentTerm.PaymentTermDto> _paymentTerms;
        private bool _tmeSelectorIsOpen;
        private ObservableCollection<CustomerContactCardShortModel> _contactCards;
        private ObservableCollection<CustomerContactCardShortModel> _selectedContactCard;
        private ObservableRangeCollection<CustomerContactCardShortModel> _contactCardModels;
        private ObservableRangeCollection<NameDto> _truckTypes;
        private readonly ShippingMethodService _shippingMethodService;
        private readonly TruckTypeService _truckTypeService;
        private readonly SaleOrderInitManager _saleOrderInitManager;
        private readonly SaleOrderSaveManager _saleOrderSaveManager;
        private readonly SaleOrderSaveDraftManager _saleOrderSaveDraftManager;
        private readonly SaleOrderUtilsManager _saleOrderUtilsManager;
        private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
        private readonly SaleOrderComparePriceManager _saleOrderComparePriceManager;
        private readonly SaleOrderCreateLinkedOrdersManager _saleOrderCreateLinkedOrdersManager;
        private readonly RelatedOrderPrompt _relatedOrderPrompt;
        private readonly InitExistingSaleOrderCommand _initExistingSaleOrderCommand;
        private bool _isDisplayOverrideBtnBlock;
        private bool _isAllowUpdate;
        private bool _hasSelectedItems;
        private TransactionPanelViewModel _transactionPanel;
        private ObservableCollection<PresetTimeSettingDto> _presetTimes;
        private ObservableCollection<PresetDaySettingDto> _presetDays;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesRepresentatives;
        private readonly AddTruckTypeProvider _truckTypeProvider;
        private readonly AddShippingInstructionsProvider _addShippingInstructionsProvider;
        private readonly ShippingScheduleService _shippingScheduleService;
        private readonly OrderCurrencyItemMapper _orderCurrencyItemMapper;
        private bool _managePiecePerUnitOnSaleOrder;
        private ObservableRangeCollection<DriverListDto> _drivers;
        private EntitySyncStatus _syncStatus;
        private DateTime? _lastSyncDate;
        private bool _askAboutAutoSaveBeforeEmailAndPrintSalesOrder;
        private bool _cantEditSoWithLinkedPickOrder;
        private bool _canShipAndInvoice;
        private bool _hasPickOrders;
        private string _piecesPerUnitWarningMessage;
        private string _saleOrderTypeTabName;
        private decimal? _subtotalAmount;
        private bool _viewDiscountAsHorizontalLine;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread it belongs to. Code run from it
        /// can therefore touch bound properties without marshalling.
        /// </summary>
        private DispatcherTimer _timer;
        private bool _infoTabHasErrors;
        private bool _itemsTabHasErrors;
        private readonly DocumentTagService _documentTagService;
        private readonly AttentionNeededReasonService _attentionNeededReasonService;
        private readonly DocumentTagAttentionController _tagAttentionController;
        private readonly LocationTagsController _locationTagsController;
        private ObservableRangeCollection<DocumentTagDto> _tagSuggestions;
        private DocumentTagDto _selectedTag;
        private bool _suppressTagAssign;
        private ObservableRangeCollection<AttentionNeededReasonListItemDto> _attentionNeededReasonSuggestions;
        private AttentionNeededReasonListItemDto _selectedAttentionNeededReason;
        private bool _suppressAttentionNeededReasonAssign;
        private readonly AccountLockService _accountLockService;
        private WeakReferenceEx<SaleOrderDocumentViewModel> _parentViewModel;
        private bool _insertHeaderLineOnSaleOrder;
        private ItemQuickViewDetailedPanelViewModel _itemQuickViewDetailedPanel;
        private ItemVendorPriceHistoryDetailedViewModel _priceHistoryDetailedPanelViewModel;
        private OrderPrintConfigurationPanelViewModel _orderPrintConfigurationPanelViewModel;
        private ModulesViewModel _modulesViewModel;
        private ItemChannelInfoDetailedPanelViewModel _itemChannelInfoDetailedPanel;
        private ECommerceTrackingInfoDetailedPanelViewModel _trackingInfoPanel;
        private bool _isDropShip;
        private bool _canSetDropShip;
        private ObservableRangeCollection<UserModel> _users;
        private ObservableRangeCollection<CarrierDto> _carriers;
        /// <summary>
        /// This is a public field rather than a property. Assigning it raises no PropertyChanged,
        /// so bindings to it do not see later changes.
        /// </summary>
        public SalesRepresentativeDto SalesRepresentativeDefaultModel;
        private bool _canNotEditOpenPrintedOrder;
        private IPaymentPanelViewModel _paymentPanel;
        private SaleOrderAdditionalItemInfoViewModel _itemAdditionInfo;
        private SaleOrderActionsManagerPanelViewModel _saleOrderActionsManagerPanelViewModel;
        private OrderCurrencyViewModel<SaleOrderModel> _orderCurrencyViewModel;
        private ShipOrderScheduleViewItemsDetailedPanelViewModel _shipOrdersDetailedPanelViewModel;
        private CustomerItemSummaryPanelViewModel _itemSummaryPanel;
        private CustomerLastSoldDetailedPanelViewModel _customerLastSoldDetailedPanelViewModel;
        private SaleOrderCommissionsDetailedPanelViewModel _saleOrderCommissionsDetailedPanel;
        private SaleOrderMarkerWizardPanelViewModel _saleOrderMarkerWizardPanelViewModel;
        private CustomerQuickViewDetailedPanelViewModel _customerQuickViewDetailedPanel;
        private ObservableRangeCollection<SaleOrderItemExpenseItemViewModel> _expenses;
        private ObservableRangeCollection<SaleOrderExpensesModel> _expensesTotals;
        private ICollectionView _expensesView;
        private bool _showTax;
        private IList<ProjectShortDto> _projects;
        /// <summary>
        /// A fixed 400 millisecond value. The name ties it to the deposit term path, together with
        /// the cancellation source and request version fields that follow.
        /// </summary>
        private const int DepositTermDebounceMilliseconds = 400;
        private readonly SaleOrderCreditHoldService _saleOrderCreditHoldService;
        private CancellationTokenSource _depositTermCancellation;
        private bool _isDepositTermRecalculationPending;
        private bool _isSettingPaymentTermInternally;
        private int _depositTermRequestVersion;
        private int _processingStateGeneration;
        private SaleOrderProcessingRestrictionsDto _processingRestrictionsState;
        private long? _savedValidationCheckedOrderId;
        private bool _isSuggestedTermResolved;
        private long? _suggestedTermCustomerId;
        private decimal _suggestedTermTotal;
        private bool _hasSavedTermBasis;
        private long? _savedTermCustomerId;
        private decimal _savedTermTotal;
        private OrderPaymentTermSettingsDto _savedOrderPaymentTermSettings;
        private OMS.Models.Shared.PaymentTerm.PaymentTermDto _savedPaymentTerm;
        private bool _savedRegularTermIsManual;
        private bool _termsResolvedSinceLoad;
        private decimal? _depositPaymentRemaining;
        private decimal _depositPaymentBaseline;
        private decimal? _depositPaymentPrefill;
        private readonly IDiscountManager _discountManager;
        private ObservableRangeCollection<NameDto> _ecommerceChannels;
        private int _customFieldsReloadVersion;
        private (long?, long?) _channelAssignmentAsked;
        private readonly SaleOrderSplitManager _saleOrderSplitManager;
        private readonly WarehouseService _warehouseService;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _allocationWarehouses;
        private readonly MeasurementService _measurementService;
        private ObservableRangeCollection<SellingItemModel> _items;
        private SellingItemModel _selectedSearchItem;
        private SetFocusModel _itemFocusModel;
        private bool _hasUom;
        private ScheduleShipOrderDetailedPanelViewModel _scheduleOrderDetailedPanel;
        private SourceOrderLandedCostLinkedDetailedPanelViewModel _orderLandedCostLinkedDetailedPanelViewModel;
        private AttachFilesListViewModel _attachFilesList;
        private bool _canSplitItemsByAvailability;
        private ItemWarehouseInfoDetailedViewModel _itemWarehouseInfoDetailedViewModel;
        private OrderPaymentTermInfoModel _paymentTermInfo;
        private ObservableRangeCollection<SaleOrderPaymentTermOrderViewModel> _relatedPaymentTermOrders;
        private readonly SaleOrderPrintManager _saleOrderPrintManager;
        private readonly ProductionDoorStickerLabelService _productionDoorStickerLabelService;
        private readonly SpecSheetPrintService _specSheetPrintService;
        private readonly QuotingService _quotingService;
        private readonly ItemExpenseTemplateService _itemExpenseTemplateService;
        private readonly IExcelHelper _excelHelper;

        /// <summary>
        /// Passes its own property expression to GetAsyncCommand together with the handler that
        /// opens and fills the past-due card.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowPastDueDetailsCommand =>
            GetAsyncCommand(() => ShowPastDueDetailsCommand,
                ShowPastDueDetails);

        /// <summary>
        /// There is no equality check in these setters. Assigning the same value still raises a
        /// change notification for the bound view.
        /// </summary>
        public bool IsRefreshedPastDue { get => _isRefreshedPastDue; set { _isRefreshedPastDue = value; RaisePropertyChanged(() => IsRefreshedPastDue); } }
        public string RefreshedPastDueTooltip { get => _refreshedPastDueTooltip; set { _refreshedPastDueTooltip = value; RaisePropertyChanged(() => RefreshedPastDueTooltip); } }

        /// <summary>
        /// Opens the past-due card and fills it with the order's hold detail, as the order's quick
        /// view does. A failed load leaves the card empty instead of spinning.
        /// </summary>
        private async Task ShowPastDueDetails()
        {
            // An order that has not been saved has no Id and so no hold detail on the server. In
            // that case the card is never put into its loading state.
            if (Model?.Id is null)
            {
                return;
            }

            // Loading starts before the await so the card shows progress during the service call.
            // The finally block below relies on this state.
            PastDueDetailsCard.BeginLoading();
            try
            {
                // Id.Value is safe here because the null case returned above.
                var holdDetail = await _saleOrderService.LoadHoldDetail(Model.Id.Value);
                PastDueDetailsCard.ShowDetail(holdDetail);
            }
            finally
            {
                // Reached on both success and failure. The check relies on ShowDetail ending the
                // loading state: after a successful load it is already over. When LoadHoldDetail
                // throws, ShowDetail never ran, so the card is cleared with null instead of
                // spinning. The exception still propagates to the command, because there is no
                // catch.
                if (PastDueDetailsCard.IsLoading)
                {
                    PastDueDetailsCard.ShowDetail(null);
                }
            }
        }

        /// <summary>
        /// The public refresh entry point delegates to LoadHoldDetailAsync. It does not call
        /// LoadAccountLockBarAsync directly.
        /// </summary>
        public Task RefreshAccountLockBar() => LoadHoldDetailAsync();

        /// <summary>
        /// The payment term settings of the order, kept on the model.
        /// </summary>
        public OMS.Models.Shared.OrderPaymentTerm.OrderPaymentTermSettingsDto SaleOrderPaymentTermSettings
        {
            // Reads straight from Model, so Model must be set before this property is read or
            // bound.
            get => Model.OrderPaymentTermSettings;
            // SetProperty writes the value into Model.OrderPaymentTermSettings and raises change
            // notification under this property's name.
            set => SetProperty(() => SaleOrderPaymentTermSettings, () => Model.OrderPaymentTermSettings, Model, value);
        }

        /// <summary>
        /// Either clears the banner when there is no customer, or starts a lookup for the current
        /// CustomerId tagged with a fresh generation number.
        /// </summary>
        private async Task LoadAccountLockBarAsync()
        {
            // With no customer selected there is nothing to look up, so the banner is cleared
            // here. The generation is also bumped on this path, so a lookup still in flight for the
            // previous customer is dropped when it finishes.
            if (CustomerId == null) { ++_accountLockBarGeneration; ResetAccountLockBar(); return; }
            // The incremented value is captured before the await and handed to the lookup. For
            // example, a lookup for customer A takes 5, and switching to customer B before it
            // returns gives B's lookup 6. The newest call always holds the highest number.
            int generation = ++_accountLockBarGeneration;
            await LoadAccountLockBarFromCustomerAsync(CustomerId.Value, generation);
        }

        private void MapAccountLockBar(OMS.Models.Shared.SaleOrder.Restriction.AccountLockDetailDto al)
        {
            // Fills the account-lock banner for this order. IsDisplayOverrideBtnBlock and the
            // verification command are passed in as its "Override" action. The override setting is
            // read at the moment of mapping, so a later change needs a remap or
            // SyncAccountLockOverrideAffordance.
            OMS.ViewModels.Customer.AccountLock.Helpers.AccountLockBannerBuilder.PopulateOrderLevel(
                AccountLockBanner, al, IsDisplayOverrideBtnBlock, "Override", CustomerAccountVerificationCommand);
        }

        /// <summary>
        /// The override button is shown only when both conditions hold. If the banner is hidden,
        /// the button stays hidden even when canOverride is true, and if canOverride is false it is
        /// hidden on a visible banner too.
        /// </summary>
        internal void SyncAccountLockOverrideAffordance(bool canOverride) =>
            AccountLockBanner.ShowOverrideButton = canOverride && AccountLockBanner.IsVisible;

        private void MapOrderLockBar(OMS.Models.Shared.SaleOrder.Restriction.OrderLockDetailDto ol)
        {
            // A missing order-lock detail resets the banner instead of leaving the previous
            // order's lock on screen.
            if (ol == null) { OrderLockBanner.Reset(); return; }
            // A null OrderEntry counts as unlocked rather than throwing. Only a present entry with
            // IsLocked set yields true.
            bool locked = ol.OrderEntry != null && ol.OrderEntry.IsLocked;
            // The computed lock flag is passed separately from the detail itself, and the same
            // "Override" label and verification command are used as on the account banner.
            OMS.ViewModels.Customer.AccountLock.Helpers.AccountLockBannerBuilder.PopulateOrderLockLevel(
                OrderLockBanner, ol, locked, "Override", CustomerAccountVerificationCommand);
        }

        private void ResetAccountLockBar() => AccountLockBanner.Reset();

        /// <summary>
        /// Runs SaveQuoteAfterValidation with SaveCustomerAcknowledge as the save step, the child
        /// control from the view, and false. Whether the command can execute is decided by
        /// CanSaveQuoteWithoutValidation.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> SaveCustomerAcknowledgeCommand => GetAsyncCommand(() => SaveCustomerAcknowledgeCommand,
            async (x) => await _saleOrderSaveManager.SaveQuoteAfterValidation(_saleOrderSaveManager.SaveCustomerAcknowledge, x, false), _saleOrderSaveManager.CanSaveQuoteWithoutValidation);

        /// <summary>
        /// Synchronous command that only shows the approval summary dialog and makes no service
        /// call.
        /// </summary>
        public DelegateCommand ViewCustomerApprovalCommand => GetCommand(() => ViewCustomerApprovalCommand, ViewCustomerApproval);

        /// <summary>
        /// Async command that removes a pending approval. The handler itself does nothing for an
        /// unsaved order.
        /// </summary>
        public SimpleAsyncDelegateCommand DeleteCustomerApprovalCommand =>
            GetAsyncCommand(() => DeleteCustomerApprovalCommand, DeleteCustomerApproval);

        /// <summary>
        /// Checks a single item line. It returns at once while SuppressPropertyChange is set, so no
        /// acknowledgement check runs during that time.
        /// </summary>
        public void CheckIsRequiredAcknowledgement(SaleOrderItemViewModel item)
        {
            if (SuppressPropertyChange)
            {
                return;
            }
            // Forget starts the check without waiting for it. This method returns before the
            // manager finishes, and any failure is not observed here.
            _saleOrderAcknowledgeManager.CheckIsRequiredAcknowledgement(item).Forget();
        }

        /// <summary>
        /// Batch form of the check for several item lines, guarded by the same
        /// SuppressPropertyChange test.
        /// </summary>
        public void CheckIsRequiredAcknowledgementItems(IList<SaleOrderItemViewModel> items)
        {
            if (SuppressPropertyChange)
            {
                return;
            }
            // The list overload is called directly, without await or Forget.
            _saleOrderAcknowledgeManager.CheckIsRequiredAcknowledgement(items);
        }

        /// <summary>
        /// Shows where the customer's approval of the order stands: its status and when it was
        /// requested and given.
        /// </summary>
        private void ViewCustomerApproval()
        {
            // The status description is always the first line. The requested and answered lines
            // are added only when their dates have values, each in the general short date-time
            // format "g". For example, a request with no answer yet gives two lines: the status,
            // then "Requested: …".
            var message = $"{Model.PublicPageApprovalStatus.GetEnumDescription()}"
                          + (Model.PublicPageApprovalRequestedDate.HasValue ? $"{Environment.NewLine}Requested: {Model.PublicPageApprovalRequestedDate:g}" : string.Empty)
                          + (Model.PublicPageApprovalDate.HasValue ? $"{Environment.NewLine}Answered: {Model.PublicPageApprovalDate:g}" : string.Empty);

            // Shown with the title "Customer Approval". Nothing on the order is changed by viewing
            // it.
            _messageDialog.Show(message, "Customer Approval");
        }

        /// <summary>
        /// Removes the pending customer approval of the saved order. The user chooses whether a
        /// copy of the signed proposal is kept; the order is then reloaded.
        /// </summary>
        private async Task DeleteCustomerApproval()
        {
            // Without a saved Id there is no approval on the server to remove, so the user is not
            // even asked.
            if (Model?.Id is null)
            {
                return;
            }

            // The question is asked before any wait indicator appears. Yes sends true (keep a copy
            // of the signed proposal), and No sends false.
            var keepCopyOfSignedProposal = _messageDialog.Show(Resources.Dictionary.m_DoYouWantToKeepCopySignedProposal,
                MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;

            // The wait state covers only the service call. The finally block clears it even when
            // the call throws, but in that case the exception propagates and RefreshAsync below is
            // skipped.
            Wait(true);
            try
            {
                await _saleOrderService.RemovePendingCustomerApproval(Model.Id.Value, keepCopyOfSignedProposal);
            }
            finally
            {
                Wait(false);
            }

            // Reloads the order after the wait state is cleared, so the view shows the order as
            // the server now holds it without the removed approval.
            await RefreshAsync();
        }
    }
}
