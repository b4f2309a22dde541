/*
 * Builds a sale order edit view model from the collaborators handed to its constructor, with no
 * service creating its own dependencies. The constructor stores each collaborator in a private
 * field or a public property. It registers most child panels with the suppress manager and gives
 * many of them this view model as their parent. It subscribes to the panels' events and calls
 * Initialize(this) on the helper managers. Several banners, weak events and quote request events
 * are created by field initializers, and a command property is built on each read. The order of
 * steps in the constructor matters, because each Initialize(this) call runs while later fields are
 * still unassigned.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using DevExpress.Data;
using DevExpress.Xpf.Core.Native;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Client.Data;
using OMS.Core;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Core.Providers.SaleOrder;
using OMS.Core.Settings;
using OMS.Domain;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Enums;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Managers;
using OMS.Managers.Dictionaries;
using OMS.Managers.Settings;
using OMS.Managers.Settings.Tax;
using OMS.Measurements.Services;
using OMS.Models.Schedule;
using OMS.Models.Shared;
using OMS.Navigation;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Services;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.User;
using OMS.Resources;
using OMS.Schedule.Helpers.Report;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Discount;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Item;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Primitives;
using OMS.Shared.Common.Primitives.Scalar.SerialNumbers;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Email.ViewModels;
using OMS.Quoting.Models.PreQuote;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Base;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Customer.AccountLock;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Customer.HoldDetailPanel;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.EcommerceShippingSchedule.DetailedPanels;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.LandedCost.DetailedPanels;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.ContractLock;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.DetailedPanels.PrintConfiguration;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Edit.Commands.Init;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.SaleOrder.Managers;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.SaleOrder.DetailedPanels;
using OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Events;
using OMS.ViewModels.Settings;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.ShipOrders.DetailedPanels;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.PickItems;
using OMS.ViewModels.ShipOrders.ScheduleList.DetailedPanels.Schedule;
using OMS.Helpers.Report;
using OMS.View.Core.Managers;
using OMS.View.Core.Models;
using OMS.View.Email.Models;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;
using OMS.ViewModels.Reports;
using OMS.View.Email;
using OMS.View.Core;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Managers;
using OMS.ViewModels.Core.Base.Order;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Settings;
using OMS.ViewModels.SaleOrder.Edit.CustomerLastSold;
using OMS.Core.Base.Events;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel,
            SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel, ICanAttachFileViewModel, ISaleOrderViewModel, ICustomerHoldOrder,
        IContainsMarkerDetailedPanel, ISyncEntityViewModel, IIdModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Each banner is its own instance, created with the view model and never replaced because
        /// the properties are get-only. Account lock and order lock state therefore live in
        /// separate objects even though they share a type.
        /// </summary>
        public AccountLockBannerViewModel AccountLockBanner { get; } = new AccountLockBannerViewModel();
        public AccountLockBannerViewModel OrderLockBanner { get; } = new AccountLockBannerViewModel();
        /// <summary>
        /// This card is created once per view model and exposed get-only, so anything bound to it
        /// stays attached to the same object for the life of the view model.
        /// </summary>
        public HoldDetailCardViewModel PastDueDetailsCard { get; } = new HoldDetailCardViewModel();

        /// <summary>
        /// The list starts empty rather than null, so code that reads the baseline before any lines
        /// are captured sees zero snapshots. The field is not readonly, so later code can replace
        /// the whole list instead of editing it.
        /// </summary>
        private IList<ContractLockLineSnapshot> _contractLockBaselineLines = new List<ContractLockLineSnapshot>();
        /// <summary>
        /// The target-typed new gives each view model its own default options object. The private
        /// setter means only this class can swap it for another.
        /// </summary>
        public AutoOpenShippingDateTimeOptions AutoOpenOptions { get; private set; } = new();

        /// <summary>
        /// The list starts empty. Outside code can replace it through the public setter or change
        /// its contents in place.
        /// </summary>
        public List<ActionModel> Actions { get; set; } = new List<ActionModel>();

        /// <summary>
        /// A fresh GUID per instance gives each view model its own identifier for the deposit term
        /// toast, so two instances never hold the same value.
        /// </summary>
        private readonly Guid _depositTermToastId = Guid.NewGuid();

        /// <summary>
        /// These events are readonly fields of FastSmartWeakEvent rather than C# events. Listeners
        /// attach with Add, as this constructor does on other panels' events, and the field itself
        /// cannot be reassigned after construction.
        /// </summary>
        public readonly FastSmartWeakEvent<EventHandler<EventArgs>>
            CustomerChanged = new FastSmartWeakEvent<EventHandler<EventArgs>>();

        /// <summary>
        /// This event carries SplitSoInitEventArgs to its listeners. Instance field initializers
        /// run before the base constructor, so this event and CustomerChanged already exist when
        /// any constructor code runs.
        /// </summary>
        public readonly FastSmartWeakEvent<EventHandler<SplitSoInitEventArgs>>
            RunMultiSplitSaleOrder = new FastSmartWeakEvent<EventHandler<SplitSoInitEventArgs>>();

        /// <summary>
        /// The location tags panel is created by the initializer rather than injected, unlike most
        /// panels here. The LocationTagsController stored at the end of the constructor is a
        /// separate injected object.
        /// </summary>
        public LocationTagsPanelViewModel LocationTags { get; } = new LocationTagsPanelViewModel();
        /// <summary>
        /// The three quote events differ only by payload: a CreateQuoteRequestModel, a
        /// CheckPriceCostModel, and a nullable long. For InitQuoteRequest, null is a legal payload
        /// value.
        /// </summary>
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<CreateQuoteRequestModel>>> CreateQuoteRequest { get; } = new FastSmartWeakEvent<EventHandler<GenericEventArgs<CreateQuoteRequestModel>>>();
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<CheckPriceCostModel>>> RestoreQuoteRequest { get; } = new FastSmartWeakEvent<EventHandler<GenericEventArgs<CheckPriceCostModel>>>();
        public FastSmartWeakEvent<EventHandler<GenericEventArgs<long?>>> InitQuoteRequest { get; } = new FastSmartWeakEvent<EventHandler<GenericEventArgs<long?>>>();
        
        /// <summary>
        /// Every collaborator comes from the caller, and the body only stores, wires and
        /// initializes them. The base constructor runs first with seven of these arguments,
        /// including validationManager and transactionNavigationHelper. transactionNavigationHelper
        /// is also kept in a local field. The body reads ValidationManager, which relies on that
        /// base call having already run.
        /// </summary>
        public SaleOrderViewModel(IValidationManager validationManager, ViewParams viewParams,
            TruckTypeService truckTypeService, ITransactionNavigationHelper transactionNavigationHelper,
            PaymentTermService paymentTermService, SalesRepresentativeService salesRepresentativeService,
            SaleOrderSplitManager saleOrderSplitManager, AddTruckTypeProvider truckTypeProvider,
            MessageDialog messageDialog, SaleOrderService saleOrderService,
            ContractLockService contractLockService,
            IContractLockBalanceHelper contractLockBalanceHelper,
            IContractLockChangesHelper contractLockChangesHelper,
            NavigationExplorer navigationExplorer, Messenger messenger,
            CustomerService customerService, UnitOfMeasureManager unitOfMeasureManager,
            NavigationManager navigationManager, ShippingMethodService shippingMethod,
            PaymentPanelWithOverpaidViewModel paymentPanel, SaleOrderInitManager saleOrderInitManager,
            SaleOrderItemActionsManager saleOrderItemActionsManager,
            SaleOrderAdditionalItemInfoViewModel substitutedItemsEditViewModel,
            SaleOrderItemService saleOrderItemService, AttachFilesListViewModel attachFilesListViewModel,
            IDiscountManager discountManager,
            SaleOrderSaveManager saleOrderSaveManager, SaleOrderUtilsManager saleOrderUtilsManager,
            SaleOrderHoldOnManager saleOrderHoldOnManager, SaleOrderComparePriceManager saleOrderComparePriceManager,
            InitExistingSaleOrderCommand initExistingSaleOrderCommand,
            UserOrderActivityService userOrderActivityService, AddShippingInstructionsProvider addShippingInstructionsProvider,
            ZoneService zoneService, CompanySettingsProvider companySettingsProvider,
            SaleOrderCreateLinkedOrdersManager saleOrderCreateLinkedOrdersManager, RelatedOrderPrompt relatedOrderPrompt,
            SaleOrderSaveDraftManager saleOrderSaveDraftManager, SaleOrderQuoteRequestManager saleOrderQuoteRequestManager,
            TaxItemsProvider searchTaxItemsProvider, WarehouseService warehouseService, ItemService itemService,
            MeasurementService measurementService,
            CreateSaleOrderItemViewModelsCommand createSaleOrderItemViewModelsCommand,
            BrandService brandService, CategoryService categoryService, LabelService labelService, IExcelHelper excelHelper,
            SaleOrderActionsManagerPanelViewModel saleOrderActionsManagerPanelViewModel,
            ScheduleShipOrderDetailedPanelViewModel scheduleShipOrderDetailedPanelViewModel,
            ShippingScheduleService shippingScheduleService,
            OrderCurrencyViewModel<SaleOrderModel> orderCurrencyViewModel, OrderCurrencyItemMapper orderCurrencyItemMapper,
            ShipOrderScheduleViewItemsDetailedPanelViewModel shipOrdersDetailedPanelViewItemsDetailedPanel, ShipOrderPrintService shipOrderPrintService,
            TaxCodeService taxCodeService, CountryService countryService,
            SaleOrderAcknowledgeManager saleOrderAcknowledgeManager, CustomerLastSoldDetailedPanelViewModel customerLastSoldDetailedPanelViewModel,
            SaleOrderCommissionsDetailedPanelViewModel saleOrderCommissionsDetailedPanel, ColumnSelectorViewModel columnSelector,
            ColumnSelectorViewModel expensesColumnSelector, AddressMapper addressMapper, IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
            UserService userService, CarrierService carrierService, ShippingTypeService shippingTypeService,
            AddressManager addressManager,
            SaleOrderAlertProvider saleOrderAlertProvider, UserTaskService userTaskService, ModulesViewModel modulesViewModel,
            ECommerceChannelService eCommerceChannelService, ItemChannelInfoDetailedPanelViewModel itemChannelInfoDetailedPanelViewModel,
            SaleOrderMarkerWizardPanelViewModel saleOrderMarkerWizardPanelViewModel, CustomerCreditService customerCreditService,
            OrderPrintConfigurationPanelViewModel orderPrintConfigurationPanelViewModel, SaleOrderPrintManager saleOrderPrintManager,
            QuotingService quotingService,
            SecurityManager securityManager,
            ECommerceTrackingInfoDetailedPanelViewModel trackingInfoPanel,
            SaleOrderCalculateManager saleOrderCalculateManager, ProductionDoorStickerLabelService productionDoorStickerLabelService,
            PaymentService paymentService, ISendNotificationManager sendNotificationManager,
            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel,
            ItemWarehouseInfoDetailedViewModel itemWarehouseInfoDetailedViewModel,
            CommandExecutionManager commandExecutionManager, IFormBuilderSettingsManager formBuilderSettingsManager,
            CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanel, TaxCodeSettingService taxCodeSettingService,
            DriverService driverService,
            IArchiveItemManager archiveItemManager,
            CustomerItemSummaryPanelViewModel itemSummaryPanel, ISuppressViewModelManager suppressViewModelManager,
            ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper,
            SourceOrderLandedCostLinkedDetailedPanelViewModel sourceOrderLandedCostLinkedDetailedPanelViewModel,
            SpecSheetPrintService specSheetPrintService,
            OrderChecklistService orderChecklistService,
            SaleOrderSplitShippingBalancePanelViewModel saleOrderSplitShippingBalancePanel,
            CustomFieldService customFieldService,
            CustomDictionaryService customDictionaryService,
            DynamicDictionaryService dynamicDictionaryService,
            ItemExpenseTemplateService itemExpenseTemplateService,
            OrderPaymentTermSettingsService orderPaymentTermSettingsService,
            SaleOrderCreditHoldService saleOrderCreditHoldService,
            ShipOrderPrintManager shipOrderPrintManager,
            PrinterSettingManager printerSettingManager,
            ShipOrderReportService shipOrderReportService,
            ItemShippingOrderService itemShippingOrderService,
            ItemShippingPrintService itemShippingPrintService,
            ShipOrderService shipOrderService,
            DialogHelper dialogHelper,
            EmailTemplateService emailTemplateService,
            IEmailService emailService,
            BulkSendEmailViewModel bulkSendEmailPanel,
            WebPortalNavigationHelper webPortalNavigationHelper,
            SaleOrderEditAbilityManager saleOrderEditAbilityManager,
            HoldOrderManager holdOrderManager,
            DocumentTagService documentTagService,
            AttentionNeededReasonService attentionNeededReasonService,
            AccountLockService accountLockService,
            DocumentTagAttentionController tagAttentionController,
            LocationTagsController locationTagsController
        ) : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService,
            transactionNavigationHelper, updateOrderItemRowNumberHelper)
        {
            // These are plain assignments that read nothing else, so their order among themselves
            // is free. They come before the first Initialize(this) call, so the managers
            // initialized below can already see these fields.
            _accountLockService = accountLockService;
            _salesRepresentativeService = salesRepresentativeService;
            _messageDialog = messageDialog;
            _saleOrderService = saleOrderService;
            _contractLockService = contractLockService;
            _contractLockBalanceHelper = contractLockBalanceHelper;
            _contractLockChangesHelper = contractLockChangesHelper;
            _unitOfMeasureManager = unitOfMeasureManager;
            _taxItemsProvider = searchTaxItemsProvider;
            _customerService = customerService;
            _shippingMethodService = shippingMethod;
            _navigationExplorer = navigationExplorer;
            _truckTypeService = truckTypeService;
            _saleOrderInitManager = saleOrderInitManager;
            _zoneService = zoneService;
            _saleOrderItemActionsManager = saleOrderItemActionsManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _paymentTermService = paymentTermService;
            _saleOrderSplitManager = saleOrderSplitManager;
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _measurementService = measurementService;
            _truckTypeProvider = truckTypeProvider;
            // The provider is configured right after it is stored. It receives the same viewParams
            // passed to the base constructor, plus a delegate bound to this navigationExplorer's
            // ShowTruckTypeEditDialog. Edit dialogs it opens therefore go through that explorer
            // instance.
            _truckTypeProvider.ViewParams = viewParams;
            _truckTypeProvider.ShowEditDialogFunc = navigationExplorer.ShowTruckTypeEditDialog;
            _eCommerceChannelService = eCommerceChannelService;
            _quotingService = quotingService;
            _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
            _orderChecklistService = orderChecklistService;
            _specSheetPrintService = specSheetPrintService;
            _suppressViewModelManager = suppressViewModelManager;
            _addShippingInstructionsProvider = addShippingInstructionsProvider;
            // This follows the truck type provider pattern, with the delegate bound to the
            // shipping instructions edit dialog of the same explorer.
            _addShippingInstructionsProvider.ViewParams = viewParams;
            _addShippingInstructionsProvider.ShowEditDialogFunc = navigationExplorer.ShowShippingInstructionsEditDialog;
            _saleOrderItemService = saleOrderItemService;
            _discountManager = discountManager;

            // The panel is set to the customer user type and given this view model as parent
            // before its payment events are subscribed. It is fully wired before
            // OnChargePaymentApproved or PaymentTotalChanged can be reached from it.
            PaymentPanel = paymentPanel;
            PaymentPanel.UserType = UserType.Customer;
            PaymentPanel.ParentViewModel = this;
            PaymentPanel.PaymentViewModel.ChargePaymentApproved.Add(OnChargePaymentApproved);
            PaymentPanel.PaymentViewModel.TotalChanged.Add(PaymentTotalChanged);
            // ValidationManager is the base class member, read after the base constructor ran with
            // validationManager. GroupValidationStateChanged is called whenever a validation
            // group's error state changes.
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);

            // Each injected child view model is passed to _suppressViewModelManager before it is
            // exposed as a property. The same register-then-assign pattern repeats for most panels
            // below.
            _suppressViewModelManager.AddSuppressedViewModel(substitutedItemsEditViewModel);
            ItemAdditionInfo = substitutedItemsEditViewModel;
            ItemAdditionInfo.ParentViewModel = this;
            // Saving and closing the additional item info popup go to two separate handlers, so
            // both outcomes reach this view model.
            ItemAdditionInfo.SavePopup.Add(OnSubstitutedItemsPanelSave);
            ItemAdditionInfo.ClosePopup.Add(OnSubstitutedItemsPanelClose);

            _suppressViewModelManager.AddSuppressedViewModel(attachFilesListViewModel);
            AttachFilesList = attachFilesListViewModel;

            // Initialize(this) passes the view model while its constructor is still running. Any
            // field assigned later in this body, such as _relatedOrderPrompt, _addressMapper or
            // _documentTagService, still holds its default during this call. Moving an assignment
            // below an Initialize call changes what that manager can see while it initializes.
            _saleOrderSaveManager = saleOrderSaveManager;
            _saleOrderSaveManager.Initialize(this);

            _suppressViewModelManager.AddSuppressedViewModel(saleOrderActionsManagerPanelViewModel);
            SaleOrderActionsManagerPanelViewModel = saleOrderActionsManagerPanelViewModel;
            // Saves made in the actions manager panel are reported back here through
            // SaleOrderActionsManagerPanelViewModel_Saved.
            SaleOrderActionsManagerPanelViewModel.Saved.Add(SaleOrderActionsManagerPanelViewModel_Saved);

            _saleOrderCreateLinkedOrdersManager = saleOrderCreateLinkedOrdersManager;
            _relatedOrderPrompt = relatedOrderPrompt;
            // _relatedOrderPrompt is stored just before this Initialize call, so it is already set
            // while the linked orders manager initializes.
            _saleOrderCreateLinkedOrdersManager.Initialize(this);

            _saleOrderUtilsManager = saleOrderUtilsManager;
            _saleOrderUtilsManager.Initialize(this);

            _saleOrderHoldOnManager = saleOrderHoldOnManager;
            _saleOrderHoldOnManager.Initialize(this);

            _saleOrderComparePriceManager = saleOrderComparePriceManager;
            _saleOrderComparePriceManager.Initialize(this);

            // Both commands are only stored here. Unlike the managers around them, they receive no
            // Initialize(this) call in this constructor.
            _initExistingSaleOrderCommand = initExistingSaleOrderCommand;
            _createSaleOrderItemViewModelsCommand = createSaleOrderItemViewModelsCommand;

            _saleOrderSaveDraftManager = saleOrderSaveDraftManager;
            _saleOrderSaveDraftManager.Initialize(this);

            // The quote request manager is stored without an Initialize call, unlike the save
            // draft and acknowledge managers on either side of it.
            _saleOrderQuoteRequestManager = saleOrderQuoteRequestManager;

            _saleOrderAcknowledgeManager = saleOrderAcknowledgeManager;
            _saleOrderAcknowledgeManager.Initialize(this);
            
            _suppressViewModelManager.AddSuppressedViewModel(orderCurrencyViewModel);
            OrderCurrencyViewModel = orderCurrencyViewModel;
            OrderCurrencyViewModel.ParentViewModel = this;
            // ApplyAmount is wrapped in a WeakAction taking ApplyAmountActionParam. The currency
            // panel therefore calls back through this wrapper rather than through a plain delegate
            // to this view model.
            OrderCurrencyViewModel.ApplyAmount =
                new WeakAction<ApplyAmountActionParam>(ApplyAmount);

            _suppressViewModelManager.AddSuppressedViewModel(shipOrdersDetailedPanelViewItemsDetailedPanel);
            ShipOrdersDetailedPanelViewModel = shipOrdersDetailedPanelViewItemsDetailedPanel;
            // This panel's mode is fixed to Edit when the view model is constructed.
            ShipOrdersDetailedPanelViewModel.Mode = ShipOrderSchedulePanelMode.Edit;

            _suppressViewModelManager.AddSuppressedViewModel(itemSummaryPanel);
            ItemSummaryPanel = itemSummaryPanel;
            ItemSummaryPanel.Saved.Add(ItemSummaryPanelOnSaved);
            
            _suppressViewModelManager.AddSuppressedViewModel(customerLastSoldDetailedPanelViewModel);
            CustomerLastSoldDetailedPanelViewModel = customerLastSoldDetailedPanelViewModel;

            _addressMapper = addressMapper;
            _userService = userService;
            _carrierService = carrierService;
            _shippingTypeService = shippingTypeService;
            _addressManager = addressManager;
            // The last sold panel gets its parent back-reference here, several lines after the
            // panel itself was assigned. Nothing between the two steps touches the panel.
            CustomerLastSoldDetailedPanelViewModel.ParentViewModel = this;

            _suppressViewModelManager.AddSuppressedViewModel(saleOrderCommissionsDetailedPanel);
            SaleOrderCommissionsDetailedPanel = saleOrderCommissionsDetailedPanel;

            _shipOrderPrintService = shipOrderPrintService;
            _taxCodeService = taxCodeService;
            _countryService = countryService;
            _warehouseService = warehouseService;
            _brandService = brandService;
            _categoryService = categoryService;
            _labelService = labelService;
            _excelHelper = excelHelper;
            _customerCreditService = customerCreditService;

            _suppressViewModelManager.AddSuppressedViewModel(saleOrderMarkerWizardPanelViewModel);
            SaleOrderMarkerWizardPanelViewModel = saleOrderMarkerWizardPanelViewModel;
            SaleOrderMarkerWizardPanelViewModel.ParentViewModel = this;

            _suppressViewModelManager.AddSuppressedViewModel(scheduleShipOrderDetailedPanelViewModel);
            ScheduleOrderDetailedPanel = scheduleShipOrderDetailedPanelViewModel;

            _suppressViewModelManager.AddSuppressedViewModel(itemQuickViewDetailedPanelViewModel);
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;

            _shippingScheduleService = shippingScheduleService;
            _orderCurrencyItemMapper = orderCurrencyItemMapper;

            // Two ColumnSelectorViewModel objects arrive as separate parameters and are exposed as
            // ColumnSelector and ExpensesColumnSelector. Whether they are distinct instances is
            // decided by whoever supplies the arguments.
            ColumnSelector = columnSelector;
            ExpensesColumnSelector = expensesColumnSelector;
            _saleOrderAlertProvider = saleOrderAlertProvider;
            _userTaskService = userTaskService;

            // The statuses collection is created here, empty, rather than injected. It starts with
            // zero entries until later code fills it.
            _statuses = new ObservableRangeCollection<SaleOrderItemStatus>();

            _suppressViewModelManager.AddSuppressedViewModel(modulesViewModel);
            ModulesViewModel = modulesViewModel;

            _suppressViewModelManager.AddSuppressedViewModel(itemChannelInfoDetailedPanelViewModel);
            ItemChannelInfoDetailedPanel = itemChannelInfoDetailedPanelViewModel;

            _suppressViewModelManager.AddSuppressedViewModel(orderPrintConfigurationPanelViewModel);
            OrderPrintConfigurationPanelViewModel = orderPrintConfigurationPanelViewModel;
            _securityManager = securityManager;
            _saleOrderPrintManager = saleOrderPrintManager;
            // The print configuration panel's parent is set after the security and print managers
            // are stored. All three are in place once the constructor finishes.
            OrderPrintConfigurationPanelViewModel.ParentViewModel = this;

            _suppressViewModelManager.AddSuppressedViewModel(trackingInfoPanel);
            TrackingInfoPanel = trackingInfoPanel;

            _saleOrderCalculateManager = saleOrderCalculateManager;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            _paymentService = paymentService;
            _sendNotificationManager = sendNotificationManager;
            
            _suppressViewModelManager.AddSuppressedViewModel(itemVendorPriceHistoryDetailedViewModel);
            PriceHistoryDetailedPanelViewModel = itemVendorPriceHistoryDetailedViewModel;
            PriceHistoryDetailedPanelViewModel.ParentViewModel = this;

            _suppressViewModelManager.AddSuppressedViewModel(itemWarehouseInfoDetailedViewModel);
            ItemWarehouseInfoDetailedViewModel = itemWarehouseInfoDetailedViewModel;

            _commandExecutionManager = commandExecutionManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            
            _suppressViewModelManager.AddSuppressedViewModel(customerQuickViewDetailedPanel);
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanel;

            _taxCodeSettingService = taxCodeSettingService;

            _driverService = driverService;

            // The split shipping balance panel is assigned here, but its ParentViewModel is set
            // further down.
            SaleOrderSplitShippingBalancePanel = saleOrderSplitShippingBalancePanel;

            _customFieldService = customFieldService;
            _customDictionaryService = customDictionaryService;
            _dynamicDictionaryService = dynamicDictionaryService;
            
            _orderPaymentTermSettingsService = orderPaymentTermSettingsService;

            _saleOrderCreditHoldService = saleOrderCreditHoldService;

            _shipOrderPrintManager = shipOrderPrintManager;
            _printerSettingManager = printerSettingManager;
            _shipOrderReportService = shipOrderReportService;
            _itemShippingOrderService = itemShippingOrderService;
            _itemShippingPrintService = itemShippingPrintService;
            _shipOrderService = shipOrderService;
            _dialogHelper = dialogHelper;

            _emailTemplateService = emailTemplateService;
            _emailService = emailService;
            _webPortalNavigationHelper = webPortalNavigationHelper;

            _saleOrderEditAbilityManager = saleOrderEditAbilityManager;

            _holdOrderManager = holdOrderManager;
            _itemExpenseTemplateService = itemExpenseTemplateService;

            // This sets the parent for the panel assigned earlier from
            // saleOrderSplitShippingBalancePanel.
            SaleOrderSplitShippingBalancePanel.ParentViewModel = this;

            _archiveItemManager = archiveItemManager;
            // The archive manager's event is subscribed right after the field is stored. Search
            // results added from the archive are then routed to
            // AddSearchResultFromArchiveEventHandler.
            _archiveItemManager.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);

            OrderLandedCostLinkedDetailedPanelViewModel = sourceOrderLandedCostLinkedDetailedPanelViewModel;
            // Saves made in the landed cost linked panel are reported back through
            // OrderLandedCostLinkedDetailedPanelViewModel_Saved.
            OrderLandedCostLinkedDetailedPanelViewModel.Saved.Add(OrderLandedCostLinkedDetailedPanelViewModel_Saved);

            // The tax selector receives this view model and the taxCodeSettingService parameter.
            // That is the same object stored in _taxCodeSettingService a few dozen lines above.
            _taxSelector = new TaxSelector(this, taxCodeSettingService);
            // SerialNumbers wraps SerialNumbersSource in AsyncSerialNumbers at construction time.
            SerialNumbers = new AsyncSerialNumbers(SerialNumbersSource);
            
            BulkSendEmailPanel = bulkSendEmailPanel;

            // These four fields are stored at the very end, after every Initialize(this) call.
            // Managers initialized earlier see them unset during their own Initialize.
            _documentTagService = documentTagService;
            _attentionNeededReasonService = attentionNeededReasonService;
            _tagAttentionController = tagAttentionController;
            _locationTagsController = locationTagsController;
        }
        
        /// <summary>
        /// This expression-bodied property calls GetCommand on every read. It passes a lambda that
        /// returns the property itself, together with ViewItemPriceHistory as the handler. The type
        /// arguments are DelegateCommand and SaleOrderItemViewModel.
        /// PriceHistoryDetailedPanelViewModel, which the constructor sets from the item vendor
        /// price history panel, is the related panel on this view model.
        /// </summary>
        public DelegateCommand ViewVendorCostHistoryCommand => GetCommand<DelegateCommand, SaleOrderItemViewModel>(() => ViewVendorCostHistoryCommand, ViewItemPriceHistory);
    }
}
