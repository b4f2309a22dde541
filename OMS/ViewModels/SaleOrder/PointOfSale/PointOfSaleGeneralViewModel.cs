using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.CashRegister.Services;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers.CheckLastVersion;
using OMS.Core.Providers.CheckLastVersion.Models;
using OMS.Core.Providers;
using OMS.Core.Providers.TransferOrder;
using OMS.Core.Providers.TransferOrder.Models;
using OMS.Core.Settings;
using OMS.Domain.Enums;
using OMS.Domain.Extensions;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Models.Shared.GiftCards;
using OMS.Models.Shared.Item.GlobalItem;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.Return;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.GiftCards;
using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.UserControls.Support;
using OMS.Utils;
using ViewParam = OMS.Utils.ViewParamsDefaultKeys;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Managers.CashRegister;
using OMS.ViewModels.Reports.SalesByItemDetailReport;
using OMS.ViewModels.SaleOrder.PointOfSale.GiftCards;
using OMS.ViewModels.SaleOrder.PointOfSale.Kiosk;
using OMS.ViewModels.SaleOrder.PointOfSale.LoadOpenOrders;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using OMS.ViewModels.SaleOrder.PointOfSale.Vouchers;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.TransferOrder.DetailedPanels;
using OMS.Windows;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

public partial class PointOfSaleGeneralViewModel : EditViewModel, IHandleEscOrder
{
    #region Fields

    #region Services

    private readonly NavigationExplorer _navigationExplorer;
    private readonly HotKeysService _hotKeysService;
    private readonly SecurityManager _securityManager;
    private readonly AuthService _authService;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly InvoicePrintService _invoicePrintService;
    private readonly CategoryService _categoryService;
    private readonly ItemService _itemService;
    private readonly DialogHelper _dialogHelper;
    private readonly PrinterSettingManager _printerSettingManager;
    private readonly MessageDialog _messageDialog;
    private readonly SaleOrderService _saleOrderService;
    private readonly CashRegisterManager _cashRegisterManager;
    private readonly OMS.ViewModels.CashRegister.CashDrawerManager _cashDrawerManager;
    private readonly IAppConfig _appConfig;
    private readonly IOfflineManager _offlineManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly CashRegisterService _cashRegisterService;
    private readonly CheckLastVersionProvider _checkLastVersionProvider;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;
    private readonly VersionsService _versionsService;
    private readonly TransferOrderService _transferOrderService;
    private readonly WarehouseService _warehouseService;
    private readonly OpenTransferOrdersAlertProvider _openTransferOrdersAlertProvider;

    #endregion

    private ApplicationMode _applicationMode;
    private PointOfSaleTabMenu _selectedTab = PointOfSaleTabMenu.PointOfSale;
    private string _currentVersion;

    ObservableCollection<NameDescriptionDto> _categoriesList;
    NameDescriptionDto _selectedCategory;
    ObservableCollection<GlobalItemDto> _categoryItemsList = new();
    private bool _isCategoriesLoading;
    private bool _isOffline;
    private bool _canViewOfflineOrders;

    private bool _canOpenKiosk;
    private bool _isVisibleLeftMenu;
    private bool _isVisibleRightMenu;
    private bool _isLastVersion;
    private string _lastVersionUri;
    private string _supportTicketLink;
    private long? _loadOpenOrdersCountersCount;

    #endregion

    #region Constructors

    public PointOfSaleGeneralViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        NavigationExplorer navigationExplorer,
        HotKeysService hotKeysService,
        AuthService authService,
        SaleOrderPrintService saleOrderPrintService,
        InvoicePrintService invoicePrintService,
        CategoryService categoryService,
        ItemService itemService,
        DialogHelper dialogHelper,
        PrinterSettingManager printerSettingManager,
        MessageDialog messageDialog,
        SaleOrderService saleOrderService,
        CashRegisterManager cashRegisterManager,
        OMS.ViewModels.CashRegister.CashDrawerManager cashDrawerManager,
        IAppConfig appConfig,
        IOfflineManager offlineManager,
        GiftCardListViewModel giftCardListViewModel,
        PointOfSaleViewModel pointOfSaleViewModel,
        PointOfSaleOrdersListViewModel pointOfSaleOrdersListViewModel,
        PointOfSaleLoadOpenOrdersListViewModel pointOfSaleLoadOpenOrdersListViewModel,
        PointOfSaleOfflineOrdersListViewModel pointOfSaleOfflineOrdersListViewModel,
        PointOfSaleKioskViewModel pointOfSaleKioskViewModel,
        SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
        SaleOrderQuickViewPanelViewModel forOpenOrdersSaleOrderQuickViewDetailedPanel,
        CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel,
        ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
        ItemSoldQtyListViewModel itemSoldQtyListViewModel,
        CreateProductionRequestPanelViewModel createProductionRequestPanelViewModel,
        CompanySettingsProvider companySettingsProvider,
        SecurityManager securityManager,
        CashRegisterService cashRegisterService,
        VoucherListViewModel voucherListViewModel,
        CheckLastVersionProvider checkLastVersionProvider,
        WebPortalNavigationHelper webPortalNavigationHelper,
        SalesByItemDetailReportViewModel salesByItemDetailReportViewModel,
        TransferOrderQuickViewPanelViewModel transferOrderQuickViewPanelViewModel,
        VersionsService versionsService,
        TransferOrderService transferOrderService,
        WarehouseService warehouseService,
        OpenTransferOrdersAlertProvider openTransferOrdersAlertProvider,
        InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
        _hotKeysService = hotKeysService;
        _securityManager = securityManager;
        _authService = authService;
        _saleOrderPrintService = saleOrderPrintService;
        _invoicePrintService = invoicePrintService;
        _categoryService = categoryService;
        _itemService = itemService;
        _dialogHelper = dialogHelper;
        _printerSettingManager = printerSettingManager;
        _messageDialog = messageDialog;
        _saleOrderService = saleOrderService;
        _cashRegisterManager = cashRegisterManager;
        _cashDrawerManager = cashDrawerManager;
        _appConfig = appConfig;
        _offlineManager = offlineManager;
        _companySettingsProvider = companySettingsProvider;
        _cashRegisterService = cashRegisterService;
        _checkLastVersionProvider = checkLastVersionProvider;
        _webPortalNavigationHelper = webPortalNavigationHelper;

        PointOfSale = pointOfSaleViewModel;
        PointOfSale.PosParentViewModel = this;

        OrdersListViewModel = pointOfSaleOrdersListViewModel;
        OrdersListViewModel.ParentViewModel = this;

        OfflineOrdersListViewModel = pointOfSaleOfflineOrdersListViewModel;
        OfflineOrdersListViewModel.ParentViewModel = this;

        KioskViewModel = pointOfSaleKioskViewModel;
        KioskViewModel.ParentViewModel = this;

        GiftCardListViewModel = giftCardListViewModel;
        VoucherListViewModel = voucherListViewModel;

        SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
        SaleOrderQuickViewDetailedPanel.FromPointOfSale = true;
        SaleOrderQuickViewDetailedPanel.PosParentViewModel = this;

        ForOpenOrdersSaleOrderQuickViewDetailedPanel = forOpenOrdersSaleOrderQuickViewDetailedPanel;
        ForOpenOrdersSaleOrderQuickViewDetailedPanel.FromPointOfSale = true;
        ForOpenOrdersSaleOrderQuickViewDetailedPanel.PosParentViewModel = this;

        CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        TransferOrderQuickViewDetailedPanel = transferOrderQuickViewPanelViewModel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;

        ItemSoldQtyListViewModel = itemSoldQtyListViewModel;
        ItemSoldQtyListViewModel.ParentViewModel = this;
        ItemSoldQtyListViewModel.IsPOSFlow = true;

        SalesByItemDetailReportViewModel = salesByItemDetailReportViewModel;
        SalesByItemDetailReportViewModel.NeedRefresh = true;
        SalesByItemDetailReportViewModel.ItemQuickViewDetailedPanel = ItemQuickViewDetailedPanel;

        InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;

        CreateProductionRequestPanelViewModel = createProductionRequestPanelViewModel;
        CreateProductionRequestPanelViewModel.ParentViewModel = ItemSoldQtyListViewModel;

        LoadOpenOrdersListViewModel = pointOfSaleLoadOpenOrdersListViewModel;
        LoadOpenOrdersListViewModel.ParentViewModel = this;

        _isOffline = _offlineManager.IsOffline;
        _versionsService = versionsService;
        _transferOrderService = transferOrderService;
        _warehouseService = warehouseService;
        _openTransferOrdersAlertProvider = openTransferOrdersAlertProvider;
    }

    #endregion

    #region Commands

    public SimpleAsyncDelegateCommand ClearCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ClearCommand, Clear);

    public DelegateCommand CustomerListCommand => GetCommand<DelegateCommand>(() => CustomerListCommand, _navigationExplorer.ShowPOSCustomerList);

    public DelegateCommand PrintLastReceiptCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintLastReceiptCommand, PrintLastReceipt);

    public DelegateCommand PrintLastInvoiceCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintLastInvoiceCommand, PrintLastInvoice);

    public DelegateCommand SaveLastInvoiceDocxCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SaveLastInvoiceDocxCommand, SaveLastInvoiceDocx);

    public DelegateCommand ShowPointOfSaleTabCommand => GetCommand<DelegateCommand>(() => ShowPointOfSaleTabCommand, () =>
                                                                                                                    {
                                                                                                                        SelectedTab = PointOfSaleTabMenu.PointOfSale;
                                                                                                                    });

    public SimpleAsyncDelegateCommand ShowLoadOrdersTabCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowLoadOrdersTabCommand, ShowLoadOrdersTab);

    public SimpleAsyncDelegateCommand ShowLoadOpenOrdersTabCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowLoadOpenOrdersTabCommand, ShowLoadOpenOrdersTab);

    public SimpleAsyncDelegateCommand ShowLoadDraftsTabCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowLoadDraftsTabCommand, ShowLoadDraftsTab);

    public SimpleAsyncDelegateCommand ShowOfflineOrdersTabCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowOfflineOrdersTabCommand, ShowOfflineOrdersTab);

    public SimpleAsyncDelegateCommand ShowLoadHoldTabCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowLoadHoldTabCommand, ShowLoadHoldTab);

    public DelegateCommand BackToCategoriesCommand => GetCommand<DelegateCommand>(() => BackToCategoriesCommand, () => SelectedCategory = null);

    public SimpleAsyncDelegateCommand LogoutCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => LogoutCommand, Logout);

    public SimpleAsyncDelegateCommand ShowMirrorScreenCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ShowMirrorScreenCommand, ShowMirrorScreen);

    public DelegateCommand ShowItemsQuickSearchCommand => GetCommand<DelegateCommand>(() => ShowItemsQuickSearchCommand, () => _navigationExplorer.ShowItemsQuickSearchList());

    public DelegateCommand InventoryAdjustmentItemCommand => GetCommand<DelegateCommand>(() => InventoryAdjustmentItemCommand, InventoryAdjustment);

    public SimpleAsyncDelegateCommand OpenGiftCardsCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenGiftCardsCommand, OpenGiftCards);

    public SimpleAsyncDelegateCommand OpenVouchersCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenVouchersCommand, OpenVouchers);

    public DelegateCommand OpenSupportLinkCommand => GetCommand<DelegateCommand>(() => OpenSupportLinkCommand, OpenSupportLink);
    
    public DelegateCommand SupportCommand => GetCommand<DelegateCommand>(() => SupportCommand, () => _navigationExplorer.ShowDialogContainer<SupportChat>(new OpenDialogSettings { ShowDialog = false, Title = Resources.Dictionary.t_Chat }));

    public SimpleAsyncDelegateCommand OpenSoldQtyCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenSoldQtyCommand, OpenSoldQty);

    public SimpleAsyncDelegateCommand OpenSalesByItemDetailCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => OpenSalesByItemDetailCommand, OpenSalesByItemDetail);

    public SimpleAsyncDelegateCommand GiftReceiptCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => GiftReceiptCommand,
        GiftReceipt,
        () => SelectedTab == PointOfSaleTabMenu.PointOfSale); //When the tab is not active, the command cannot be fired

    public SimpleAsyncDelegateCommand VoucherCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(
        () => VoucherCommand,
        Voucher,
        CanAddVoucher);

    public DelegateCommand OpenDrawerCommand => GetCommand<DelegateCommand>(() => OpenDrawerCommand, () => OpenDrawer(true, false, true));

    public DelegateCommand PayoutCommand => GetCommand<DelegateCommand>(() => PayoutCommand, Payout);

    public DelegateCommand ChooseRegisterCommand => GetCommand<DelegateCommand>(() => ChooseRegisterCommand, ChooseRegister);

    public DelegateCommand EndOfDayCommand => GetCommand<DelegateCommand>(() => EndOfDayCommand, EndOfDay);

    public DelegateCommand ShowDeviceSettingsCommand => GetCommand<DelegateCommand>(() => ShowDeviceSettingsCommand, ShowDeviceSettings);

    public DelegateCommand ShowOfflineWindowCommand => GetCommand<DelegateCommand>(() => ShowOfflineWindowCommand, () => _navigationExplorer.ShowOffline());
    
    public SimpleAsyncDelegateCommand ItemCheckCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ItemCheckCommand, ItemCheck);

    public DelegateCommand AddItemFromCategoryCommand => GetCommand<DelegateCommand, GlobalItemDto>(() => AddItemFromCategoryCommand, AddItemFromCategory);

    public DelegateCommand SwitchReturnModeCommand => GetCommand<DelegateCommand>(() => SwitchReturnModeCommand, SwitchReturnMode);

    public AsyncDelegateCommand<PointOfSaleListItemViewModel> ReturnOrderCommand => GetAsyncCommand<AsyncDelegateCommand<PointOfSaleListItemViewModel>, PointOfSaleListItemViewModel>(() => ReturnOrderCommand, ReturnOrder);

    public SimpleAsyncDelegateCommand EditSaleOrderCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => EditSaleOrderCommand, EditSaleOrder);

    public DelegateCommand CloseWindowCommand => GetCommand<DelegateCommand>(() => CloseWindowCommand, CloseWindow);

    public DelegateCommand ShowKioskCommand => GetCommand<DelegateCommand>(() => ShowKioskCommand, ShowKiosk);

    public DelegateCommand DownloadCommand => GetCommand<DelegateCommand>(() => DownloadCommand, Download);

    public DelegateCommand OpenReleaseNotesCommand => GetCommand<DelegateCommand>(() => OpenReleaseNotesCommand, OpenReleaseNotes);

    #endregion

    #region Properties

    public string CurrentVersion => _currentVersion;
    
    public PointOfSaleTabMenu SelectedTab
    {
        get => _selectedTab;
        set => SetProperty(() => SelectedTab, ref _selectedTab, value);
    }

    public ApplicationMode ApplicationMode => _applicationMode;

    public string SupportTicketLink => _supportTicketLink;

    public bool RestockingFeeEnabled { get; set; }

    public bool IsOffline
    {
        get => _isOffline;
        private set => _isOffline = value;
    }

    #region Child View Models

    public PointOfSaleViewModel PointOfSale { get; set; }

    private PointOfSaleOrdersListViewModel _ordersListViewModel;
    public PointOfSaleOrdersListViewModel OrdersListViewModel { get => _ordersListViewModel; set { _ordersListViewModel = value; RaisePropertyChanged(() => OrdersListViewModel); } }

    public PointOfSaleOfflineOrdersListViewModel OfflineOrdersListViewModel { get; set; }

    public PointOfSaleKioskViewModel KioskViewModel { get; set; }

    public PointOfSaleLoadOpenOrdersListViewModel LoadOpenOrdersListViewModel { get; set; }

    public bool CanOpenKiosk { get => _canOpenKiosk; set => SetProperty(() => CanOpenKiosk, ref _canOpenKiosk, value); }

    public bool IsVisibleLeftMenu => _isVisibleLeftMenu;

    public bool IsVisibleRightMenu => _isVisibleRightMenu;

    public bool CanViewOfflineOrders { get => _canViewOfflineOrders; set => SetProperty(() => CanViewOfflineOrders, ref _canViewOfflineOrders, value); }

    public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }

    public SaleOrderQuickViewPanelViewModel ForOpenOrdersSaleOrderQuickViewDetailedPanel { get; set; }

    public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

    public TransferOrderQuickViewPanelViewModel TransferOrderQuickViewDetailedPanel { get; set; }

    public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

    public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

    public CreateProductionRequestPanelViewModel CreateProductionRequestPanelViewModel { get; set; }

    public GiftCardListViewModel GiftCardListViewModel { get; set; }

    public VoucherListViewModel VoucherListViewModel { get; set; }

    public ItemSoldQtyListViewModel ItemSoldQtyListViewModel { get; set; }

    public SalesByItemDetailReportViewModel SalesByItemDetailReportViewModel { get; set; }

    public long? LoadOpenOrdersCountersCount
    {
        get => _loadOpenOrdersCountersCount;
        private set { _loadOpenOrdersCountersCount = value; RaisePropertyChanged(() => LoadOpenOrdersCountersCount); }
    }

    #endregion

    public ObservableCollection<NameDescriptionDto> CategoriesList
    {
        get => _categoriesList;
        private set => _categoriesList = value;
    }

    public NameDescriptionDto SelectedCategory
    {
        get => _selectedCategory;
        set
        {
            _selectedCategory = value;
            RaisePropertyChanged(() => SelectedCategory);
            if (value != null)
                LoadCategoryItems().Forget();
            else
                CategoryItemsList.Clear();
        }
    }

    public ObservableCollection<GlobalItemDto> CategoryItemsList => _categoryItemsList;

    public bool IsCategoriesLoading
    {
        get => _isCategoriesLoading;
        private set => _isCategoriesLoading = value;
    }

    protected string ReleaseNotesFileName { get; set; }

    public bool IsLastVersion
    {
        get => _isLastVersion;
        private set => _isLastVersion = value;
    }

    public string LastVersionUri
    {
        get => _lastVersionUri;
        private set => _lastVersionUri = value;
    }

    private bool IsClosed { get; set; }

    #endregion

    #region Public Methods and Operators
    
    public override object GetHashId() => PointOfSale?.GetHashId();

    public override object GetHashId(ViewParams viewParams) => PointOfSale?.GetHashId(viewParams);

    public override bool AnyLockCommandRunning()
    {
        return base.AnyLockCommandRunning()
               || PointOfSale.AnyLockCommandRunning()
               || PointOfSale.OrderItems.Any(x => x.AnyLockCommandRunning());
    }

    /// <summary>
    /// Opens the cash drawer of this register. needError reports a missing drawer printer, unless
    /// doNotShowWarningMessages silences it; checkPermission asks for admin approval first.
    /// needCheckCash is accepted for callers that open the drawer for a cash payment; the drawer
    /// opens the same way in both cases.
    /// </summary>
    public Task OpenDrawer(bool needError = true, bool needCheckCash = false, bool checkPermission = false, bool doNotShowWarningMessages = false)
    {
        _cashDrawerManager.OpenDrawer(needError && !doNotShowWarningMessages, needCheckCash, checkPermission);
        return Task.CompletedTask;
    }

    public async Task AddItemsFromKiosk(IList<PointOfSaleKioskCartItemViewModel> itemsList, bool isCharge, decimal? discountRate, decimal? discountAmount)
    {
        foreach (var item in itemsList)
        {
            var existingItem = PointOfSale.OrderItems.FirstOrDefault(x => x.Model.Item != null && x.Model.Item.InternalUniqueId == item.InternalUniqueId);

            if (existingItem != null)
            {
                PointOfSale.SelectedOrderItem = existingItem;
                existingItem.Ordered = existingItem.Ordered.GetValueOrDefault() + item.Qty.GetValueOrDefault();
            }
            else
            {
                await PointOfSale.AddItem(
                    item.Item,
                    null,
                    item.Item?.IsSerial ?? false ? (PointOfSale.OrderItems.Count == 0 ? 1 : item.Qty) : item.Qty,
                    skipRateAndQtyPopupPos: true,
                    forceNewItem: true);
            }
        }

        if (isCharge)
        {
            await PointOfSale.ChargeWithAutoCash();
        }
        else
        {
            if (discountRate.HasValue)
            {
                await PointOfSale.Set_DiscountRate_WithConfirmation(discountRate.Value, false, true);
            }

            if (discountAmount.HasValue)
            {
                await PointOfSale.Set_DiscountAmount_WithConfirmation(discountAmount.Value, false, true);
            }
        }
    }

    #endregion

    #region Overrides

    protected override void AttachEvents()
    {
        CreateProductionRequestPanelViewModel.Saved.Add(CreateProductionRequestPanelViewModel_Saved);
        _openTransferOrdersAlertProvider.CounterUpdated.Add(_openTransferOrdersAlertProvider_CounterUpdated);
        _checkLastVersionProvider.NewVersionAvailable.Add(CheckLastVersionProvider_NewVersionAvailable);
    }

    protected override async Task<bool> InitializeInternal()
    {
        if (ViewParams != null)
        {
            if (ViewParams.GetParameter<bool?>("SearchMode") != null)
                // ReSharper disable once PossibleInvalidOperationException
                PointOfSale.SearchMode = (bool)ViewParams["SearchMode"];
            if (ViewParams.GetParameter<bool?>("DontShowMessageAboutEmptyProductLine") != null)
                // ReSharper disable once PossibleInvalidOperationException
                PointOfSale.DontShowMessageAboutEmptyProductLine = (bool)ViewParams["DontShowMessageAboutEmptyProductLine"];
            if (ViewParams.GetParameter<bool?>("Tab") != null)
                // ReSharper disable once PossibleInvalidOperationException
                SelectedTab = (PointOfSaleTabMenu)ViewParams["Tab"];
            if (ViewParams.GetParameter<int>(ViewParam.ViewMode) != null)
                // ReSharper disable once PossibleInvalidOperationException
                PointOfSale.ViewMode = (ViewMode)ViewParams[ViewParam.ViewMode];
            if (ViewParams.GetParameter<int>(ViewParam.CashRegisterId) != null)
                // ReSharper disable once PossibleInvalidOperationException
                PointOfSale.CashRegisterId = (long)ViewParams[ViewParam.CashRegisterId];
        }

        if (PointOfSale != null)
        {
            PointOfSale.PosParentViewModel = this;
            PointOfSale.RestoreAttachments = false;

            if (Id == null)
            {
                await OpenDrawer(doNotShowWarningMessages: true);
            }

            await PointOfSale.Initialize();
            await PointOfSale.UpdatePaymentSectionValues(false);

            var roles = _securityManager.CurrentUser?.Roles;

            if (ViewParams.GetParameter<long?>(ViewParam.CashRegisterId) == null)
            {
                var settings = await _companySettingsProvider.Get();

                if (settings.AutoSetupShowChooseRegister == true)
                {
                    var result = _navigationExplorer.ShowChooseCashRegisterDialog();
                    if (result.Result == null || result.Result == false)
                    {
                        await OpenDrawer(false, true, true);
                    }
                }

                InitLastReceiptBindings();

                if (roles.Contains(UserRoles.PO_USER))
                {
                    await CheckCashRegister();
                    var categories = await _categoryService.GetAllShort(checkPosItems: true);
                    var companySettings = await _companySettingsProvider.Get();

                    CategoriesList = new ObservableCollection<NameDescriptionDto>(categories);

                    _canOpenKiosk = companySettings.EnableKiosk == true;
                    _isVisibleLeftMenu = companySettings.HideMenuOnPointOfSale != true;
                    _isVisibleRightMenu = companySettings.HideInformationPageOnPointOfSale != true;
                    _supportTicketLink = companySettings.SupportTicketLink;
                }

#if DEBUG
                _currentVersion = "Development version";
#else
                _currentVersion = string.Format(Resources.Dictionary.t_CurrentVersion, await _versionsService.GetCurrentClientVersion(ClientType.PointOfSale)); 
#endif
            }

            if (_appConfig.ClientTier == ClientTier.Gofer)
            {
                OpenSalesByItemDetailCommand.Execute(null);
            }
            else 
            {
                var companySettings2 = await _companySettingsProvider.Get();
                if (companySettings2.CheckCountOpenOrdersOnEntryToPos == true)
                {
                    ShowLoadOpenOrdersTabCommand.Execute(null);
                }
            }

            // The open-orders counter the Tabs menu shows is kept by the alert provider.
            await UpdateLoadOpenOrdersCountersCount();
        }
        return await base.InitializeInternal();
    }
    private async Task UpdateLoadOpenOrdersCountersCount()
    {
        var roles = _securityManager.CurrentUser.Roles;
        var filter = new OpenTransferCounterFilter();

        if (roles.Contains(UserRoles.PO_USER))
        {
            var defaultWarehouse = await _warehouseService.GetDefaultByUser();
            filter.WarehouseId = defaultWarehouse?.Id;
        }

        _openTransferOrdersAlertProvider.Start(filter);
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        if (_securityManager?.CurrentUser?.Roles?.Contains(UserRoles.KIOSK_APP) == true)
        {
            ShowKiosk();
        }
    }

    protected override void DestroyInternal()
    {
        IsClosed = true;
        if (KioskViewModel != null)
        {
            KioskViewModel.Destroy();
            KioskViewModel = null;
        }

        if (SaleOrderQuickViewDetailedPanel != null)
        {
            SaleOrderQuickViewDetailedPanel.Destroy();
            SaleOrderQuickViewDetailedPanel = null;
        }

        if (ForOpenOrdersSaleOrderQuickViewDetailedPanel != null)
        {
            ForOpenOrdersSaleOrderQuickViewDetailedPanel.Destroy();
            ForOpenOrdersSaleOrderQuickViewDetailedPanel = null;
        }

        if (CustomerQuickViewDetailedPanel != null)
        {
            CustomerQuickViewDetailedPanel.Destroy();
            CustomerQuickViewDetailedPanel = null;
        }

        if (TransferOrderQuickViewDetailedPanel != null)
        {
            TransferOrderQuickViewDetailedPanel.Destroy();
            TransferOrderQuickViewDetailedPanel = null;
        }

        if (ItemQuickViewDetailedPanel != null)
        {
            ItemQuickViewDetailedPanel.Destroy();
            ItemQuickViewDetailedPanel = null;
        }

        if (LoadOpenOrdersListViewModel != null)
        {
            LoadOpenOrdersListViewModel.Destroy();
            LoadOpenOrdersListViewModel = null;
        }

        if (CreateProductionRequestPanelViewModel != null)
        {
            CreateProductionRequestPanelViewModel.Saved.Remove(CreateProductionRequestPanelViewModel_Saved);
            CreateProductionRequestPanelViewModel.Destroy();
            CreateProductionRequestPanelViewModel = null;
        }

        Messenger.Unregister(EventMessageTypes.IsOfflineStatusChanged, this);
        if (_openTransferOrdersAlertProvider != null)
        {
            _openTransferOrdersAlertProvider.Stop();
        }

        if (_checkLastVersionProvider != null)
        {
            _checkLastVersionProvider.NewVersionAvailable.Remove(CheckLastVersionProvider_NewVersionAvailable);
        }

        _hotKeysService.Dispose();
        base.DestroyInternal();
    }

    #endregion

    #region Methods
    private void OfflineStatusChanged(bool isOffline)
    {
        IsOffline = isOffline;
    }

    private void CreateProductionRequestPanelViewModel_Saved(object sender, EventArgs e)
    {
        if (!ItemSoldQtyListViewModel.IsInitialized)
        {
            ItemSoldQtyListViewModel.Initialize().Forget();
        }
        else
        {
            ItemSoldQtyListViewModel.RefreshData().Forget();
        }
    }

    private async Task ShowLoadOrdersTab()
    {
        SelectedTab = SelectedTab == PointOfSaleTabMenu.LoadOrders
            ? PointOfSaleTabMenu.PointOfSale
            : PointOfSaleTabMenu.LoadOrders;

        if (SelectedTab == PointOfSaleTabMenu.PointOfSale)
            return;

        OrdersListViewModel.Title = Resources.Dictionary.t_Orders;
        OrdersListViewModel.IsShowClosedVisible = false;
        OrdersListViewModel.LoadOnlyDraftOrders = false;

        await InitOrdersList();
    }

    private async Task ShowLoadOpenOrdersTab()
    {
        SelectedTab = SelectedTab == PointOfSaleTabMenu.LoadOpenOrders
            ? PointOfSaleTabMenu.PointOfSale
            : PointOfSaleTabMenu.LoadOpenOrders;

        if (SelectedTab == PointOfSaleTabMenu.PointOfSale)
            return;

        await InitLoadOpenOrdersList();
    }

    private async Task ShowLoadDraftsTab()
    {
        var companySettings = await _companySettingsProvider.Get();

        SelectedTab = SelectedTab == PointOfSaleTabMenu.LoadDrafts
            ? PointOfSaleTabMenu.PointOfSale
            : PointOfSaleTabMenu.LoadDrafts;

        if (SelectedTab == PointOfSaleTabMenu.PointOfSale)
            return;

        OrdersListViewModel.Title = companySettings.RenameDraftBucketToEstimates == true ? Resources.Dictionary.t_Estimates : Resources.Dictionary.t_Draft_Orders;
        OrdersListViewModel.Status = new List<SaleOrderStatus>
                                     {
                                         SaleOrderStatus.PreparationInProgress,
                                         SaleOrderStatus.PreparationComplete
                                     };
        OrdersListViewModel.Bucket = new List<SaleOrderBucket>
                                     {
                                         SaleOrderBucket.Draft
                                     };
        OrdersListViewModel.LoadOnlyDraftOrders = true;
        OrdersListViewModel.IsShowClosedVisible = false;

        await InitOrdersList();
    }

    private async Task ShowOfflineOrdersTab()
    {
        if (SelectedTab == PointOfSaleTabMenu.OfflineOrders)
        {
            SelectedTab = PointOfSaleTabMenu.PointOfSale;
        }
        else
        {
            SelectedTab = PointOfSaleTabMenu.OfflineOrders;
            if (!OfflineOrdersListViewModel.IsInitialized)
            {
                await OfflineOrdersListViewModel.Initialize();
            }
            else
            {
                await OfflineOrdersListViewModel.RefreshData();
            }
        }
    }

    private async Task ShowLoadHoldTab()
    {
        SelectedTab = SelectedTab == PointOfSaleTabMenu.LoadHold
            ? PointOfSaleTabMenu.PointOfSale
            : PointOfSaleTabMenu.LoadHold;

        if (SelectedTab == PointOfSaleTabMenu.PointOfSale)
            return;

        OrdersListViewModel.Title = Resources.Dictionary.t_Orders_on_Hold;
        OrdersListViewModel.Status = new List<SaleOrderStatus>
                                     {
                                         SaleOrderStatus.OnHold
                                     };
        OrdersListViewModel.Bucket = new List<SaleOrderBucket>
                                     {
                                         SaleOrderBucket.Draft
                                     };
        OrdersListViewModel.IsShowClosedVisible = false;

        await InitOrdersList();
    }

    private async Task InitOrdersList()
    {
        if (!OrdersListViewModel.IsInitialized)
        {
            await OrdersListViewModel.Initialize();
        }
        else
        {
            await OrdersListViewModel.ExternalRefreshData();
        }
    }

    private async Task InitLoadOpenOrdersList()
    {
        if (!LoadOpenOrdersListViewModel.IsInitialized)
        {
            await LoadOpenOrdersListViewModel.Initialize();
        }
        else
        {
            await LoadOpenOrdersListViewModel.ExternalRefreshData();
        }
    }

    private async Task LoadCategoryItems()
    {
        if (!SelectedCategory.Id.HasValue)
        {
            return;
        }

        try
        {
            IsCategoriesLoading = true;
            var items = await _itemService.GlobalItemsSearch(new GlobalItemFilter
                                                             {
                                                                 CategoryIds = new List<long> { SelectedCategory.Id.Value },
                                                                 CheckPosItems = true,
                                                                 DoNotIncludeAdditionalData = true,
                                                                 DoNotConvertUom = true,
                                                             });

            foreach (var item in items)
            {
                if (item.ImageId.HasValue)
                {
                    item.ImageUrl = _appConfig.GetFileUrl(item.ImageId);
                }
            }

            CategoryItemsList.Clear();
            CategoryItemsList.AddRange(items);
        }
        finally
        {
            IsCategoriesLoading = false;
        }
    }

    private async void AddItemFromCategory(GlobalItemDto item)
    {
        if (!item.Id.HasValue)
        {
            return;
        }

        IList<SellingItemModel> sellingItems = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel()
                                                                                        {
                                                                                            Ids = new List<long> { item.Id.Value },
                                                                                            UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.SalesOrder,
                                                                                            CustomerId = PointOfSale.SelectedCustomer?.Id,
                                                                                            WarehouseId = PointOfSale.Warehouse?.Id,
                                                                                            AllocationWarehouseId = PointOfSale.AllocationWarehouse?.Id,
                                                                                            ExcludeStorageLocations = PointOfSale.DontAutomaticallyAllocateFromStorageLocation,
                                                                                        });

        if (sellingItems == null || sellingItems.Count == 0)
        {
            return;
        }

        await PointOfSale.SelectItem(sellingItems.First());
    }

    private async Task Logout()
    {
        await _authService.LogOut();
    }

    private Task Clear()
    {
        return Clear(false, false);
    }

    private async Task<bool> Clear(bool skipMessage, bool skipCheckCashRegister)
    {
        if (!skipMessage
            && !_appConfig.EvmeTo
            && !PointOfSale.OrderItems.IsNullOrEmpty()
            && _messageDialog.Show(Resources.Dictionary.m_DoYouWantToClear, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.No)
        {
            return false;
        }

        Id = null;
        ViewParams[ViewParam.ViewMode] = ViewMode.Add;
        ViewParams["CanRaiseActionType"] = true;
        PointOfSale.SearchMode = false;
        PointOfSale.ViewMode = ViewMode.Add;
        PointOfSale.Model.Assemblies = null;
        PointOfSale.RestoreAttachments = true;
        if (!skipCheckCashRegister)
        {
            await OpenDrawer();

            await CheckCashRegister();
        }

        if (_appConfig.EvmeTo)
        {
            return true;
        }
        await PointOfSale.Initialize();
        PointOfSale.ResetFocus(false);
        await PointOfSale.UpdatePaymentSectionValues();

        return true;
    }

    private async Task CheckCashRegister()
    {
        var cashRegister = await _cashRegisterManager.CheckBankAccount();
        var title = "Point of Sale";
        if (cashRegister != null)
        {
            title += " - " + cashRegister.Name;
        }
        NavigationManager.ChangeTitleByViewModel(this, title);
    }

    private async void PrintLastReceipt(BaseChildControl window)
    {
        if (PointOfSale.Model?.Id != null)
        {
            await _saleOrderPrintService.PrintSaleOrderReceiptReport(null, new List<long> { PointOfSale.Model.Id.Value }, null, false, 1, true);
        }

        CloseOrder(window, false);
    }

    private async void PrintLastInvoice(BaseChildControl window)
    {
        if (PointOfSale.Model?.Id != null)
        {
            await _invoicePrintService.PrintInvoiceBySaleOrderIds(null, PointOfSale.Model.Id.Value);
        }

        CloseOrder(window, false);
    }

    private async void SaveLastInvoiceDocx(BaseChildControl window)
    {
        if (PointOfSale.Model != null)
        {
            var saveFileDialog = new SaveFileDialog
                                 {
                                     DefaultExt = "docx",
                                     Filter = "Файлы документов Word (.docx)|*.docx"
                                 };
            if (saveFileDialog.ShowDialog() == true)
            {
                System.IO.Stream stream = await _invoicePrintService.SaveLastInvoiceDocx();
                await using (var fileStream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    await stream.CopyToAsync(fileStream);
                }
            }
        }
    }

    private async Task GiftReceipt()
    {
        ViewParams["SearchMode"] = true;
        ViewParams["ViewMode"] = ViewMode.Add;
        ViewParams["ExistingNumbers"] = PointOfSale.OrderItems.Where(x => x.Model?.GiftCards?.Count > 0)
            .SelectMany(x => x.Model.GiftCards)
            .Select(x => x.GiftCard.Number)
            .Distinct()
            .ToList();
        var result = await new DialogControl<List<ErrorResultModel<SaveGiftCardResultModel>>>(typeof(GiftCardEditDialog)).ShowDialog<object>(null, Resources.Dictionary.t_GiftCard);

        if (result != null)
        {
            if (result.Any(x => !x.Success))
            {
                var messages = result.Where(x => !x.Success).Select(x => x.ErrorMessage).ToList();
                string message = string.Join(Environment.NewLine, messages);
                _messageDialog.Show(message, MessageType.Error);
            }

            var giftCards = result.Where(x => x.Success)
                .Select(x => x.Model)
                .ToList();
            if (giftCards.Count > 0)
            {
                await PointOfSale.LoadGiftCardItem(giftCards);
            }
        }
        PointOfSale.ResetFocus(false);
    }

    /// <summary>
    /// Like the gift card command, vouchers can be added only while the point-of-sale tab is active.
    /// </summary>
    private bool CanAddVoucher() => SelectedTab == PointOfSaleTabMenu.PointOfSale;

    /// <summary>
    /// Registers the keyboard shortcuts that reprint the last receipt (Ctrl+Shift+R) and the last
    /// invoice (Ctrl+Shift+I) of this point of sale.
    /// </summary>
    private void InitLastReceiptBindings()
    {
        _hotKeysService.Register(this, PrintLastReceiptCommand, System.Windows.Input.Key.R, System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift);
        _hotKeysService.Register(this, PrintLastInvoiceCommand, System.Windows.Input.Key.I, System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift);
    }

    private async Task Voucher()
    {
        var orderItemsIds = PointOfSale.OrderItems.Select(x => x.Model.Id).ToList();
        var usedVouchersIds = await _saleOrderService.GetUsedVouchersIdsByOrderItemsIds(orderItemsIds);
        ViewParams["SearchMode"] = true;
        ViewParams["ViewMode"] = ViewMode.Add;
        ViewParams["ExistingIds"] = usedVouchersIds;
        var ids = await new DialogControl<List<long>>(typeof(OMS.UserControls.Orders.SaleOrder.PointOfSale.Vouchers.VoucherEditDialog)).ShowDialog<object>(null, Resources.Dictionary.t_Voucher);
        // The dialog hands back the saved vouchers' ids (0 where it saved none); each is loaded by its id for its line.
        var voucherService = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<VoucherService>();
        var result = ids == null ? null : (await Task.WhenAll(ids.Where(id => id > 0).Select(id => voucherService.Get(id))))
            .Select(voucher => new ErrorResultModel<OMS.Models.Shared.Vouchers.SaveVoucherResultModel>(new OMS.Models.Shared.Vouchers.SaveVoucherResultModel { Voucher = voucher })).ToList();

        if (result != null)
        {
            if (result.Any(x => !x.Success))
            {
                var messages = result.Where(x => !x.Success).Select(x => x.ErrorMessage).ToList();
                string message = string.Join(Environment.NewLine, messages);
                _messageDialog.Show(message, MessageType.Error);
            }

            var vouchers = result.Where(x => x.Success)
                .Select(x => x.Model)
                .ToList();
            if (vouchers.Count > 0)
            {
                await PointOfSale.LoadVoucherItem(vouchers);
            }
        }
        PointOfSale.ResetFocus(false);
    }

    private async Task OpenSoldQty()
    {
        if (SelectedTab == PointOfSaleTabMenu.SoldQty)
        {
            SelectedTab = PointOfSaleTabMenu.PointOfSale;
        }
        else
        {
            SelectedTab = PointOfSaleTabMenu.SoldQty;
            ItemSoldQtyListViewModel.SetWarehouse(PointOfSale.Warehouse);
            if (!ItemSoldQtyListViewModel.IsInitialized)
            {
                await ItemSoldQtyListViewModel.Initialize();
            }
            else
            {
                await ItemSoldQtyListViewModel.RefreshData();
            }
        }
    }

    private async Task OpenSalesByItemDetail()
    {
        if (SelectedTab == PointOfSaleTabMenu.SalesByItemDetail)
        {
            SelectedTab = PointOfSaleTabMenu.PointOfSale;
        }
        else
        {
            SelectedTab = PointOfSaleTabMenu.SalesByItemDetail;

            if (PointOfSale.Warehouse is not null)
            {
                SalesByItemDetailReportViewModel.SelectedWarehouses = [PointOfSale.Warehouse];
            }

            if (!SalesByItemDetailReportViewModel.IsInitialized)
            {
                await SalesByItemDetailReportViewModel.Initialize();
            }
            else
            {
                await SalesByItemDetailReportViewModel.RefreshData();
            }
        }
    }

    private async Task ShowMirrorScreen(bool skipInitMirrorScreenName)
    {
        if (PointOfSale == null)
        {
            return;
        }

        string mirrorScreenName = string.Empty;
        if (!skipInitMirrorScreenName)
        {
            mirrorScreenName = await PointOfSale.GetMirrorScreenName();
        }
        _navigationExplorer.ShowPointOfSaleMirrorScreen(mirrorScreenName, this);
    }

    private async Task ShowMirrorScreen()
    {
        await ShowMirrorScreen(false);
    }

    private async Task OpenGiftCards()
    {
        if (SelectedTab == PointOfSaleTabMenu.GiftCards)
        {
            SelectedTab = PointOfSaleTabMenu.PointOfSale;
        }
        else
        {
            SelectedTab = PointOfSaleTabMenu.GiftCards;
            if (!GiftCardListViewModel.IsInitialized)
            {
                await GiftCardListViewModel.Initialize();
            }
            else
            {
                await GiftCardListViewModel.RefreshData();
            }
        }
    }

    private async Task OpenVouchers()
    {
        if (SelectedTab == PointOfSaleTabMenu.Vouchers)
        {
            SelectedTab = PointOfSaleTabMenu.PointOfSale;
        }
        else
        {
            SelectedTab = PointOfSaleTabMenu.Vouchers;
            if (!VoucherListViewModel.IsInitialized)
            {
                await VoucherListViewModel.Initialize();
            }
            else
            {
                await VoucherListViewModel.RefreshData();
            }
        }
    }
    
    private void OpenSupportLink()
    {
        if (!string.IsNullOrEmpty(SupportTicketLink))
        {
            _webPortalNavigationHelper.OpenUrl(SupportTicketLink);
        }
    }

    private void InventoryAdjustment()
    {
        ViewParams["Warehouse"] = PointOfSale.AllocationWarehouse ?? PointOfSale.Warehouse;
        _navigationExplorer.ShowInventoryAdjustmentDialog();
    }

    private void Payout()
    {
        ViewParams["Permissions"] = new UserRoles[] { UserRoles.Server_Admin };
        var result = _navigationExplorer.ShowAdminVerificationDialog();
        Wait();
        if (result.Result.HasValue && !result.Result.Value)
        {
            return;
        }

        if (PointOfSale.Warehouse.AutoOpenCashDrawerForPayouts == true)
        {
            OpenDrawer(false, false, false).Forget();
        }

        _navigationExplorer.ShowPayOutsDialog();
    }

    private void ChooseRegister()
    {
        // The dialog logs the register in and tells the point of sale; the title names it, as CheckCashRegister does.
        if (_navigationExplorer.ShowChooseCashRegisterDialog().OutputResult is DialogResult result && result.HasOutputResult<CashRegisterDto>())
        {
            NavigationManager.ChangeTitleByViewModel(this, "Point of Sale - " + result.GetOutputResult<CashRegisterDto>().Name);
        }
    }
    private void EndOfDay()
    {
        _navigationExplorer.ShowEndOfRegisterDayDialog();
    }

    private void ShowDeviceSettings()
    {
        _navigationExplorer.ShowPrinterSettings();
    }

    private async Task ItemCheck()
    {
        await new DialogControl<object>(typeof(PosWillBeImplementedSoonDialog)).ShowDialog<object>(null, Resources.Dictionary.t_ItemCheck);
    }

    private void SwitchReturnMode()
    {
        PointOfSale.IsReturn = !PointOfSale.IsReturn;
    }

    private async Task<bool> ReturnOrder(PointOfSaleListItemViewModel order)
    {
        var originalOrder = await _saleOrderService.LoadSaleOrderReturnModel(order.Model.Id.GetValueOrDefault());
        var returnDialogResult = await ShowReturnDialog(originalOrder);
        if (returnDialogResult == null)
            return true;

        PointOfSale.PosParentViewModel = this;
        object response = null;
        bool isPre = false;
        bool isPost = false;
        if (returnDialogResult.ReturnPreAuth)
        {
            await PointOfSale.ChangePreAuth(Convert.ToInt64(returnDialogResult.PreAuthAmount),
                returnDialogResult.ReturnType, originalOrder.Items.FirstOrDefault(x => x.ServiceFee != null)?.Id);
            isPre = true;
        }

        if (returnDialogResult.ReturnPostAuth)
        {
            await PointOfSale.ChangePostAuth(PointOfSale.Model.PreAuthorized.GetValueOrDefault(), PointOfSale.Model.Total,
                returnDialogResult.ReturnType, originalOrder.Items.FirstOrDefault(x => x.ServiceFee != null)?.Id);
            isPost = true;
        }
        else
        {
            response = returnDialogResult.Parameter;
        }

        var items = originalOrder.Items.Where(
                x => x.Ordered > (x.ReturnedQty ?? 0)

                     ).ToList();
        if (!isPre && !PointOfSale.OrderItems.IsNullOrEmpty())
        {
            if (items.Count == PointOfSale.OrderItems.Count)
            {
                var checkResult = true;
                for (var i = 0; i < items.Count; i++)
                {
                    var saleOrderItemShortReturnModel = items[i];
                    if (PointOfSale.OrderItems.Where(x => x.Model.LinkedToItemId == saleOrderItemShortReturnModel.Id)
                        .IsNullOrEmpty())
                    {
                        checkResult = false;
                        break;
                    }
                }

                if (checkResult == true)
                {
                    return false;
                }
            }
        }

        var result2 = await Clear(true, true);
        if (!result2)
        {
            return false;
        }

        var saleOrderItemReturnModel = items.FirstOrDefault(x => x.NumberOfItems == 0);

        if (saleOrderItemReturnModel != null)
        {
            DelayedActions.Add((300, async obj =>
                                     {
                                         if (obj is decimal discountRate)
                                             await PointOfSale.Set_DiscountRate_WithConfirmation(discountRate);
                                         await PointOfSale.AddShippingAndDeliveryFee(saleOrderItemReturnModel.ShippingFee.GetValueOrDefault(), saleOrderItemReturnModel.DeliveryFee.GetValueOrDefault());
                                         PointOfSale.PreAuthorized = PointOfSale.Model?.PreAuthorized ;
                                     }, originalOrder.DiscountRate));
        }

        foreach (var item in items.Where(x => x.NumberOfItems > 0))
        {            
            await PointOfSale.AddOrderItem(item.Item, item.Id,
                item.ItemDisplayedUomId == PointOfSale.UnitOfMeasureId ? item.ReturnableQty : item.NumberOfItems);
        }

        await PointOfSale.UpdateReturnedQty();
        var expectedDeparture = (DateTime?)ViewParams["ExpectedDeparture"];
        switch (returnDialogResult.ReturnType)
        {
            case SaleOrderReturnType.NoReturn:
                await PointOfSale.UpdatePaymentSectionValues();
                break;
            case SaleOrderReturnType.ManagerCreditCard:
                await PointOfSale.ChargeWithCreditCard();
                break;
            case SaleOrderReturnType.ManagerCash:
                await PointOfSale.ChargeWithCashManager();
                break;
            case SaleOrderReturnType.SplitReturn:
                ViewParams[ViewParam.Id] = order.Model.Id;
                _navigationExplorer.ShowSaleOrderDialog();
                break;
        }

        if (isPost)
        {
            await PointOfSale.UpdatePaymentSectionValues();
        }
        else if (isPre)
        {
            PointOfSale.IsReturn = false;
        }
        else
        {
            if (response is SplitPaymentsResult results)
            {
                foreach (var splitResult in results.Results.Where(x => !x.Refund))
                {
                    switch (splitResult.Method)
                    {
                        case PaymentMethodType.Cash:
                            await PointOfSale.Charge_CASH((long)splitResult.Amount);
                            break;
                        case PaymentMethodType.GiftCard:
                            await PointOfSale.ChargeWithGiftCard(splitResult.GiftCardId.GetValueOrDefault(), (long)splitResult.Amount);
                            break;
                        case PaymentMethodType.CreditCard:
                            await PointOfSale.ChargeWithCreditCard(true);
                            break;
                    }
                }
            }
            else if (response is RefragResult refragResult)
            {
                await PointOfSale.ChargeWithRefrag(refragResult.TransactionId, refragResult.RemainingPoints);
            }

        }
        if (expectedDeparture != null)
        {
            PointOfSale.Model.ExpectedDeparture = expectedDeparture;
        }
        return true;
    }

    /// <summary>
    /// Actions run once the screen has settled after a return was loaded, each after its delay in
    /// milliseconds, with its state.
    /// </summary>
    private DelayedActionList DelayedActions { get; } = new();

    /// <summary>
    /// Opens the return dialog over the lines of the order; null when it was cancelled or nothing
    /// is to be returned.
    /// </summary>
    private async Task<ReturnDialogResultModel> ShowReturnDialog(SaleOrderReturnModel returnModel)
    {
        ViewParams[ViewParam.InputModel] = returnModel;
        var output = await new DialogControl<object>(typeof(PosReturnOrderDialog)).ShowDialog<object>(null, Resources.Dictionary.t_ReturnOrder);
        return output as ReturnDialogResultModel;
    }

    public async Task OpenOrder(long orderId, bool skipMessage = false)
    {
        if (await Clear(skipMessage, true))
        {

            PointOfSale.Id = orderId;
            ViewParams["CanRaiseActionType"] = true;
            await PointOfSale.Initialize();
        }
    }

    private async Task EditSaleOrder()
    {
        ViewParams[ViewParam.Id] = PointOfSale.Model.Id;

        _navigationExplorer.ShowSaleOrderDialog();

        await OpenOrder(PointOfSale.Model.Id.Value, skipMessage: true);
    }

    public void CloseWindow()
    {
        if (_appConfig.AppMode == ApplicationMode.Default)
        {
            if ( _messageDialog.Show(Resources.Dictionary.m_DoYouWantToClosePos, MessageType.Question, MessageBoxButton.YesNo)
                == MessageBoxResult.Yes)
            {
                NavigationManager.CloseOwnerByViewModel(this);
            }
        }        
    }

    public void OpenPoRequestPanel(IList<ItemSoldQtyItemViewModel> selectedItems, NameDto warehouse)
    {
        var items = selectedItems.Select(x => new NameQtyDescriptionDto { Id = x.Model.Id, Qty = x.OrderQty }).ToList();
        var input = new CreateProductionRequestInputModel()
                    {
                        Items = items,
                        Warehouse = warehouse
                    };

        CreateProductionRequestPanelViewModel.Show(input);
    }

    public void OpenToRequestPanel(IList<ItemSoldQtyItemViewModel> selectedItems, NameDto warehouse)
    {
        var items = selectedItems.Select(x => new NameQtyDescriptionDto { Id = x.Model.Id, Qty = x.OrderQty, Action = AssemblyAction.Org_Component }).ToList();
        var input = new CreateProductionRequestInputModel()
                    {
                        Items = items,
                        Warehouse = warehouse
                    };

        CreateProductionRequestPanelViewModel.Show(input);
    }

    private void ShowKiosk()
    {
        if (!CanOpenKiosk)
        {
            return;
        }

        var orderItems = PointOfSale?.OrderItems?.Select(x => x.Model).ToList();
        KioskViewModel.Show(orderItems);
    }

    protected override async Task<bool> CloseMdi(IBaseChildControl window)
    {
        if (!await CloseOrder(window, false))
        {
            return false;
        }

        DestroyInternal();
        OnWindowClosing();
        return true;
    }

    #endregion

    private void CheckLastVersionProvider_NewVersionAvailable(object sender, LastVersionAlertEventArgs e)
    {
        if (LastVersionUri == null)
        {
            IsLastVersion = e.IsLastVersion;
            LastVersionUri = e.LastVersionUri;
            _checkLastVersionProvider.Stop();
        }
    }

    private void Download()
    {
        var downloadNewVersionWindow = new DownloadNewVersionWindow();
        downloadNewVersionWindow.ShowDialog();
    }

    private void OpenReleaseNotes()
    {
        if (String.IsNullOrEmpty(ReleaseNotesFileName))
            return;
        var info = new ProcessStartInfo
        {
            UseShellExecute = true,
            FileName = ReleaseNotesFileName
        };
        Process.Start(info);
    }
    public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape)
    {
        if (!handleEscape)
        {
            if (_messageDialog.Show(Resources.Dictionary.m_DoYouWantToClosePos, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                NavigationManager.CloseWindow(window, new CloseParameter {IsCancel = true});
                return await Task.FromResult(true);
            }
            return await Task.FromResult(false);
        }
        return await Task.FromResult(false);
    }

    private void _openTransferOrdersAlertProvider_CounterUpdated(object sender, OpenTransferOrdersAlertEventArgs e)
    {
        LoadOpenOrdersCountersCount = e.Count;
    }
}
