/*
 * Builds and wires the point-of-sale sale order screen. The constructor passes seven dependencies
 * to the base order view model and keeps the rest in fields. It hands the view model itself to the
 * utils, search-item, hold-on and save managers, then configures the payment panel, the actions
 * panel, the processed-payment view and the special orders panel. Most save, hold and payment
 * commands delegate both execution and enablement to the save manager. The other commands call
 * methods on this class. Bound properties expose customer, delivery and permission state, and the
 * customer setter hands its work to an asynchronous change routine.
 */
using System.Linq;
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Discount;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.SpecialOrder;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer;
using OMS.ViewModels.SaleOrder.Edit.ActionsManager;
using OMS.ViewModels.SaleOrder.Managers.Core;
using OMS.ViewModels.SaleOrder.Managers.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels;
using OMS.ViewModels.SaleOrder.PointOfSale.DetailedPanels.Models;
using OMS.ViewModels.SaleOrder.PointOfSale.Managers;
using OMS.Managers.Dictionaries;
using OMS.Managers.Settings.Tax;
using OMS.Client.Data;
using OMS.Core;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.User;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Dictionaries.Taxes;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Payment;
using OMS.Remote.Services.User;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Discount.Interfaces;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils.Events;
using OMS.ViewModels.Item;
using OMS.Models.Shared;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleViewModel : BaseOrderViewModel<SaleOrderModel, SaleOrderItemModel, PointOfSaleItemViewModel>
    , ICustomerPaymentBasedViewModel
{
    /// <summary>
    /// Toggles the special orders panel. A second call while it is open just hides it and returns,
    /// without building a new panel model.
    /// </summary>
    private void ShowSpecialOrders()
    {
        if (PosSpecialOrdersPanelViewModel.IsVisiblePanel)
        {
            PosSpecialOrdersPanelViewModel.IsVisiblePanel = false;
            return;
        }
        
        // A fresh model is built on each opening and captures the customer selected at that
        // moment, which may be null when no customer is chosen.
        PosSpecialOrdersPanelViewModel.Show(new PosSpecialOrdersPanelModel { Customer = SelectedCustomer });
    }
    
    /// <summary>
    /// Assignment order matters here. When each manager's Initialize runs, every field and property
    /// assigned further down is still unset, for example _customerService, PaymentPanel and
    /// _taxSelector. Moving those assignments or the Initialize calls changes what the managers can
    /// see during initialization.
    /// </summary>
    public PointOfSaleViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        CustomerService customerService,
        MessageDialog messageDialog,
        SaleOrderService saleOrderService,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        NavigationManager navigationManager,
        CompanySettingsProvider companySettingsProvider,
        PaymentPanelWithOverpaidViewModel posPaymentPanel,
        IDiscountManager discountManager,
        WarehouseService warehouseService,
        ItemService itemService,
        TaxItemsProvider taxItemsProvider,
        SalesRepresentativeService salesRepresentativeService,
        ITransactionNavigationHelper transactionNavigationHelper,
        UserOrderActivityService userOrderActivityService,
        TruckTypeService truckTypeService,
        ShippingMethodService shippingMethodService,
        AddShippingInstructionsProvider addShippingInstructionsProvider,
        CustomerPaymentPanel customerPaymentPanel,
        AddressMapper addressMapper,
        IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
        PointOfSaleInitManager pointOfSaleInitManager,
        PointOfSaleUtilsManager pointOfSaleUtilsManager,
        PointOfSaleSearchItemManager pointOfSaleSearchItemManager,
        SaleOrderHoldOnManager saleOrderHoldOnManager,
        PointOfSaleSaveManager pointOfSaleSaveManager,
        PointOfSalePrintManager pointOfSalePrintManager,
        ColumnSelectorViewModel columnSelector,
        DynamicDictionaryService dynamicDictionaryService,
        ShipOrderService shipOrderService,
        PickOrderService pickOrderService,
        PickOrderPrintService pickOrderPrintService,
        SecurityManager securityManager,
        IAppConfig appConfig,
        IOfflineManager offlineManager,
        CommandExecutionManager commandExecutionManager,
        DiscountCampaignService discountCampaignService,
        PaymentService paymentService,
        AddressManager addressManager,
        UnitOfMeasureManager unitOfMeasureManager,
        LabelService labelService,
        ZoneService zoneService,
        DriverService driverService,
        SaleOrderActionsManagerPanelViewModel saleOrderActionsManagerPanelViewModel,
        GeoCodeManager geoCodeManager,
        TaxCodeSettingService taxCodeSettingService,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        ProcessedPointOfSalePaymentViewModel processedPointOfSalePaymentViewModel,
        CustomerTypeService customerTypeService,
        PosSpecialOrdersPanelViewModel posSpecialOrdersPanelViewModel,
        SaleOrderItemService saleOrderItemService,
        ArchiveItemToNewItemMapper archiveItemToNewItemMapper,
        AddressService addressService,
        PosPostProcessingActionManager posPostProcessingActionManager,
        LogActivityService logActivityService,
        PointOfSaleDialogService dialogService) :
        base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService, transactionNavigationHelper,
            updateOrderItemRowNumberHelper)
    {
        _pointOfSaleInitManager = pointOfSaleInitManager;
        _pointOfSaleUtilsManager = pointOfSaleUtilsManager;
        // Each of these four managers receives the view model under construction, so later calls
        // from the commands operate on this instance's state.
        _pointOfSaleUtilsManager.Initialize(this);
        _pointOfSaleSearchItemManager = pointOfSaleSearchItemManager;
        _pointOfSaleSearchItemManager.Initialize(this);
        _saleOrderHoldOnManager = saleOrderHoldOnManager;
        _saleOrderHoldOnManager.Initialize(this);
        _pointOfSaleSaveManager = pointOfSaleSaveManager;
        _pointOfSaleSaveManager.Initialize(this);
        _offlineManager = offlineManager;

        _pointOfSalePrintManager = pointOfSalePrintManager;
        // Unlike the four managers above, the print manager is initialized without a reference to
        // this view model.
        _pointOfSalePrintManager.Initialize();

        _dynamicDictionaryService = dynamicDictionaryService;
        _shipOrderService = shipOrderService;
        _pickOrderService = pickOrderService;
        _pickOrderPrintService = pickOrderPrintService;
        _securityManager = securityManager;
        _customerService = customerService;
        _saleOrderService = saleOrderService;
        _messageDialog = messageDialog;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _discountManager = discountManager;
        _warehouseService = warehouseService;
        _itemService = itemService;
        _taxItemsProvider = taxItemsProvider;
        _appConfig = appConfig;
        _salesRepresentativeService = salesRepresentativeService;
        _truckTypeService = truckTypeService;
        _shippingMethodService = shippingMethodService;
        _addShippingInstructionsProvider = addShippingInstructionsProvider;
        _transactionNavigationHelper = transactionNavigationHelper;
        _commandExecutionManager = commandExecutionManager;
        _discountCampaignService = discountCampaignService;
        _paymentService = paymentService;
        _customerTypeService = customerTypeService;

        // The injected payment panel is configured before any handlers are attached. That way it
        // already knows it runs in point-of-sale mode, for a customer, with this view model as its
        // parent.
        PaymentPanel = posPaymentPanel;
        PaymentPanel.UserType = UserType.Customer;
        PaymentPanel.ParentViewModel = this;
        PaymentPanel.IsPos = true;
        // These handlers are registered through Add on the panel's handler collections. The
        // delegates reference this view model's instance methods, so the panel holds them for as
        // long as it keeps the subscriptions.
        PaymentPanel.PaymentViewModel.TotalChanged.Add(TotalChanged);
        PaymentPanel.OnBeforePaymentPartShow.Add(PaymentPanelOnOnBeforePaymentPartShow);
        PaymentPanel.DoNotUpdateFreePaymentsOnChangeOwner = true;

        CustomerPaymentPanel = customerPaymentPanel;
        _addressMapper = addressMapper;
        
        ColumnSelector = columnSelector;
        _addressManager = addressManager;
        _unitOfMeasureManager = unitOfMeasureManager;
        _labelService = labelService;
        _zoneService = zoneService;
        _geoCodeManager = geoCodeManager;
        _taxCodeSettingService = taxCodeSettingService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _driverService = driverService;

        SaleOrderActionsManagerPanelViewModel = saleOrderActionsManagerPanelViewModel;
        // The Saved handler is attached immediately after the property is set from the constructor
        // argument. Replacing SaleOrderActionsManagerPanelViewModel later through its public
        // setter does not move this subscription to the new instance.
        SaleOrderActionsManagerPanelViewModel!.Saved.Add(SaleOrderActionsManagerPanelViewModel_Saved);

        // The backing field is set directly, so no property change notification is raised during
        // construction.
        _discountLabel = Resources.Dictionary.t_Discount;

        ProcessedPointOfSalePaymentViewModel = processedPointOfSalePaymentViewModel;
        // The processed-payment view model is given this view model as its parent, mirroring the
        // payment panel setup above.
        ProcessedPointOfSalePaymentViewModel.ParentViewModel = this;

        PosSpecialOrdersPanelViewModel = posSpecialOrdersPanelViewModel;
        _saleOrderItemService = saleOrderItemService;
        _archiveItemToNewItemMapper = archiveItemToNewItemMapper;
        _addressService = addressService;
        _posPostProcessingActionManager = posPostProcessingActionManager;
        _logActivityService = logActivityService;
        _dialogService = dialogService;
        // The tax selector is the only collaborator created here rather than injected. It receives
        // this view model and the same tax code setting service that is stored in
        // _taxCodeSettingService.
        _taxSelector = new TaxSelector(this, taxCodeSettingService);
    }

    /// <summary>
    /// Save and save-and-print differ only in the boolean passed to SaveSale. Both use CanSaveSale,
    /// so they are always enabled and disabled together.
    /// </summary>
    [LockCommand]
    public SimpleAsyncDelegateCommand SaveSaleCommand => GetAsyncCommand(
        () => _pointOfSaleSaveManager.SaveSale(false),
        _pointOfSaleSaveManager.CanSaveSale);

    [LockCommand]
    public SimpleAsyncDelegateCommand SaveAndPrintSaleCommand => GetAsyncCommand(
        () => _pointOfSaleSaveManager.SaveSale(true),
        _pointOfSaleSaveManager.CanSaveSale);
    
    /// <summary>
    /// Converting to a sale order and putting on hold share the CanConvertToSaleOrder predicate, so
    /// changing that predicate affects both commands.
    /// </summary>
    [LockCommand]
    public SimpleAsyncDelegateCommand ConvertToSaleOrderCommand => GetAsyncCommand(
        _pointOfSaleSaveManager.ConvertToSaleOrder,
        _pointOfSaleSaveManager.CanConvertToSaleOrder);

    [LockCommand]
    public SimpleAsyncDelegateCommand PutOnHoldCommand => GetAsyncCommand(
        _pointOfSaleSaveManager.PutOnHold,
        _pointOfSaleSaveManager.CanConvertToSaleOrder);

    /// <summary>
    /// Drafts use their own predicate, CanSaveDraft, separate from CanSaveSale.
    /// </summary>
    [LockCommand]
    public SimpleAsyncDelegateCommand SaveDraftCommand => GetAsyncCommand(
        _pointOfSaleSaveManager.SaveDraft,
        _pointOfSaleSaveManager.CanSaveDraft);

    /// <summary>
    /// The parent general view model is stored wrapped in a WeakReferenceEx rather than as a direct
    /// reference. The getter returns null when nothing has been set, because the field itself is
    /// then null.
    /// </summary>
    public PointOfSaleGeneralViewModel PosParentViewModel
    {
        get => _posParentViewModel?.Target;
        set => _posParentViewModel = new WeakReferenceEx<PointOfSaleGeneralViewModel>(value);
    }
    public SimpleAsyncDelegateCommand CloseCustomerCommand => GetAsyncCommand(CloseCustomer);

    public SimpleAsyncDelegateCommand ClearFormCommand => GetAsyncCommand(ClearForm);

    /// <summary>
    /// These dialog commands have no enablement predicate and are always executable.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenPayOnAccountDialogCommand => GetAsyncCommand(OpenPayOnAccountDialog);

    public SimpleAsyncDelegateCommand OpenNotesDialogCommand => GetAsyncCommand(OpenNotesDialog);

    public DelegateCommand ApplyDiscountToOrderCommand => GetCommand(ApplyDiscountToOrder);

    /// <summary>
    /// Opening the order discount dialog is gated by CanOpenOrderDiscountDialog, and removing all
    /// discounts is gated by CanRemoveAllDiscounts.
    /// </summary>
    [LockCommand]
    public SimpleAsyncDelegateCommand OpenOrderDiscountDialogCommand => GetAsyncCommand(OpenOrderDiscountDialog, CanOpenOrderDiscountDialog);
    
    public DelegateCommand RemoveAllDiscountsCommand => GetCommand(RemoveAllDiscounts, CanRemoveAllDiscounts);

    /// <summary>
    /// When updates are not allowed, this command is always enabled so a payment can still be
    /// accepted. Otherwise it follows CanSaveSale. For example, with IsAllowUpdate false it is
    /// enabled. With IsAllowUpdate true and CanSaveSale false it is disabled.
    /// </summary>
    [LockCommand]
    public SimpleAsyncDelegateCommand OpenAcceptPaymentDialogCommand => GetAsyncCommand(
        OpenAcceptPaymentDialog, () => !IsAllowUpdate || _pointOfSaleSaveManager.CanSaveSale());

    /// <summary>
    /// Unlike the accept-payment command, the cash and credit card commands ignore IsAllowUpdate
    /// and depend only on CanSaveSale.
    /// </summary>
    [LockCommand]
    public SimpleAsyncDelegateCommand OpenCashPaymentDialogCommand => GetAsyncCommand(
        OpenCashPaymentDialog, _pointOfSaleSaveManager.CanSaveSale);

    [LockCommand]
    public SimpleAsyncDelegateCommand OpenCreditCardPaymentDialogCommand => GetAsyncCommand(
        OpenCreditCardPaymentDialog, _pointOfSaleSaveManager.CanSaveSale);

    public DelegateCommand OpenCustomerInvoicesCommand => GetCommand(OpenCustomerInvoices);

    public SimpleAsyncDelegateCommand ShowCustomerCenterDialogCommand => GetAsyncCommand(ShowCustomerCenterDialog);

    /// <summary>
    /// Enabled only while a customer is selected, and the panel is shown for that customer.
    /// </summary>
    public DelegateCommand ShowPaymentOnAccountCommand => GetCommand(
        () => { CustomerPaymentPanel.Show(SelectedCustomer); }, () => SelectedCustomer != null);

    /// <summary>
    /// Does nothing when no order item is selected, because of the null-conditional call.
    /// </summary>
    [LockCommand]
    public DelegateCommand RemoveItemCommand => GetCommand(() => { SelectedOrderItem?.RemoveItem(); });

    [LockCommand]
    public DelegateCommand IncreaseItemQtyCommand => GetCommand(IncreaseItemQty);

    [LockCommand]
    public DelegateCommand DecreaseItemQtyCommand => GetCommand(DecreaseItemQty);

    public AsyncDelegateCommand<SearchFilterModel> SearchDriversByNameCommand =>
        GetAsyncCommand<SearchFilterModel>(SearchDriversByName);

    [LockCommand]
    public SimpleAsyncDelegateCommand AddFreightItemCommand => GetAsyncCommand(AddFreightItem);

    public DelegateCommand AddNewLabelCommand => GetCommand<string>(AddNewLabel);

    public SimpleAsyncDelegateCommand BulkApplyTagsCommand => GetAsyncCommand(
        BulkApplyTagsAsync, CanBulkApplyTags);

    /// <summary>
    /// ResetFocus receives true exactly when no customer is selected.
    /// </summary>
    public DelegateCommand ResetFocusCommand => GetCommand(() => ResetFocus(SelectedCustomer == null));
    public SimpleAsyncDelegateCommand SaveOpenSaleOrderCommand => GetAsyncCommand(SaveOpenSaleOrder);

    public DelegateCommand BulkRoundUpCommand => GetCommand(BulkRoundUp);

    /// <summary>
    /// Rounding up one item is asynchronous and takes the item as a parameter. The selected-item
    /// variant is synchronous.
    /// </summary>
    public AsyncDelegateCommand<PointOfSaleItemViewModel> RoundUpItemCommand => GetAsyncCommand<PointOfSaleItemViewModel>(RoundUpItem);

    public DelegateCommand RoundUpSelectedItemCommand => GetCommand<PointOfSaleItemViewModel>(RoundUpSelectedItem);

    public SaleOrderActionsManagerPanelViewModel SaleOrderActionsManagerPanelViewModel { get; set; }

    public ProcessedPointOfSalePaymentViewModel ProcessedPointOfSalePaymentViewModel { get; }
    public PosSpecialOrdersPanelViewModel PosSpecialOrdersPanelViewModel { get; set; }
    /// <summary>
    /// Notifies listeners on change, so a new label set later is reflected in bindings.
    /// </summary>
    public string DiscountLabel { get => _discountLabel; set => SetProperty(() => DiscountLabel, ref _discountLabel, value); }
    public bool SelectAll => _selectAll;
    public bool IsOffline { get => _isOffline; set => SetProperty(() => IsOffline, ref _isOffline, value); }
    public long?[] RequestedItemIds { get; set; }
    public long? PaymentId { get; set; }

    private bool _isAllowUpdate = true;
    /// <summary>
    /// Updates are allowed by default. CanChangeSalesRepresentative simply reads the same value.
    /// </summary>
    public bool IsAllowUpdate { get => _isAllowUpdate; set => SetProperty(() => IsAllowUpdate, ref _isAllowUpdate, value); }
    public bool CanChangeSalesRepresentative => IsAllowUpdate;
    public bool CanAddPayment { get => _canAddPayment; set => SetProperty(() => CanAddPayment, ref _canAddPayment, value); }
    public bool HasUom { get => _hasUom; set => SetProperty(() => HasUom, ref _hasUom, value); }
    public bool HasOrderItemsDiscounts { get => _hasOrderItemsDiscounts; set => SetProperty(() => HasOrderItemsDiscounts, ref _hasOrderItemsDiscounts, value); }

    /// <summary>
    /// These plain auto-properties raise no change notification when set.
    /// </summary>
    public bool CanWriteOffPayment { get; set; }
    public bool ShowPaymentsPanel { get; set; }
    public IPaymentPanelViewModel PaymentPanel { get; set; }
    public CustomerPaymentPanel CustomerPaymentPanel { get; }
    
    public AddressValidationSettingsRuleDto AddressValidationSettingsRule { get; set; }

    /// <summary>
    /// True only when at least one order item has the ShipTo action with a positive ordered
    /// quantity. A null or empty item list yields false.
    /// </summary>
    public bool OrderItemsExistDelivery =>
        OrderItems?.Any() == true && OrderItems.Any(x =>
            x.ActionType == PointOfSaleProcessingActionType.ShipTo && x.Ordered > 0);

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so the address is validated only when the order is a
    /// delivery or some item ships. Example: not a delivery and no ship-to items gives true without
    /// calling ValidateAddress. A delivery order returns whatever ValidateAddress reports for the
    /// shipping address, with the last argument false.
    /// </summary>
    public bool ValidShipToAddress =>
        !IsDelivery &&
        !OrderItemsExistDelivery ||
        _addressManager.ValidateAddress(AddressValidationSettingsRule, OrderShippingAddress,
            HideCustomerNameOnShipToAddress, false);
    public bool SimulatePaymentEdit { get; set; }

    /// <summary>
    ///     Property for skipping validation when create credit card payment
    /// </summary>
    public bool SkipCreditCardOverpaymentValidation => false; //variable for pos only
    
    /// <summary>
    /// The setter does not assign _selectedCustomer itself. It starts ChangeSelectedCustomer and
    /// returns without awaiting it, so reading the property right after setting it can still give
    /// the previous customer. A null value is passed with the anonymous flag false.
    /// </summary>
    [RequiredRule(Order = 0)]
    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set => ChangeSelectedCustomer(value, value?.IsAnonymous ?? false).Forget();
    }

    /// <summary>
    /// Null when no customer is selected or the customer has no additional info.
    /// </summary>
    public CustomerSpecialOrderCounters OpenSpecialOrdersCount => SelectedCustomer?.AdditionalInfo?.OpenSpecialOrdersCount;
}
