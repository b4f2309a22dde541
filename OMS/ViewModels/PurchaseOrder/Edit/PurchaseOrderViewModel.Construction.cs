/*
 * Builds the purchase order edit view model and exposes its commands and a few handlers. The
 * constructor passes seven dependencies to the base order view model and stores the rest in fields
 * and panel properties. It gives each child panel a back-reference to this view model, then hands
 * this view model to the init, split and utils managers, so the order of assignments decides what
 * those managers can see. Commands are built on first read through GetCommand or GetAsyncCommand,
 * which take the property itself as an expression plus an execute method and an optional
 * can-execute method. The currency handler and the contact card and barcode export methods act on
 * the loaded Model and the selected vendor.
 */
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base;
using OMS.Domain.Mappers.Orders;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Helpers;
using OMS.Helpers.Report;
using OMS.Managers.Dictionaries;
using OMS.Models.Shared;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Excel;
using OMS.Utils.Helpers.Messenger;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.User;
using OMS.View.Core.UserControls.Base;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.DocumentTags;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Warehouses.DetailedPanel;
using OMS.ViewModels.Orders.Currency;
using OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;
using OMS.ViewModels.PurchaseOrder.Edit.Commands;
using OMS.ViewModels.PurchaseOrder.Edit.WarehousesList;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.PurchaseOrder.Edit.Managers;
using OMS.ViewModels.PurchaseOrder.Edit.Panels.LinkToClt;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit;

public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel,
        PurchaseOrderItemViewModel>, IAddVendorItemsViewModel, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent,
    IHandleEscOrder,
    IAskAndQuickSaveViewModel<PurchaseOrderModel>
{
    /// <summary>
    /// Only validation, view params, navigation, messaging, user activity, transaction navigation
    /// and row-number updating go to the base constructor; every other dependency is kept here,
    /// either as a private field used by handlers in this class or as a public panel property the
    /// view binds to.
    /// </summary>
    public PurchaseOrderViewModel(IValidationManager validationManager,
                                  ViewParams viewParams,
                                  VendorService vendorService,
                                  MessageDialog messageDialog,
                                  NavigationExplorer navigationExplorer,
                                  NavigationManager navigationManager,
                                  PurchaseOrderPrintService purchaseOrderPrintService,
                                  PurchaseOrder3PlPrintService purchaseOrder3PlPrintService,
                                  ItemService itemService,
                                  PurchaseOrderService purchaseOrderService,
                                  Messenger messenger,
                                  TruckTypeService truckTypeService,
                                  ZoneService zoneService,
                                  AddTruckTypeProvider truckTypeProvider,
                                  PurchaseOrderRequestListShortViewModel purchaseOrderRequestListShortViewModel,
                                  PurchaseOrderInitManager purchaseOrderInitManager,
                                  PurchaseOrderUtilsManager purchaseOrderUtilsManager,
                                  UserOrderActivityService userOrderActivityService,
                                  PurchaseOrderRequestService purchaseOrderRequestService,
                                  AttachFilesListViewModel attachFilesListViewModel,
                                  CompanySettingsProvider companySettingsProvider,
                                  OrderAllocationOrderPanelViewModel orderAllocationPanelViewModel,
                                  WarehouseService warehouseService,
                                  PurchaseOrderActionsManagerPanelViewModel purchaseOrderActionsManagerPanelViewModel,
                                  PurchaseOrderItemWarehousesListViewModel purchaseOrderItemWarehousesListViewModel,
                                  BrandService brandService,
                                  CategoryService categoryService,
                                  PaymentTermService paymentTermService,
                                  OrderCurrencyViewModel<PurchaseOrderModel> orderCurrencyViewModel,
                                  PurchaseOrderLinkToCltViewModel purchaseOrderLinkToCltViewModel,
                                  PurchaseOrderItemService purchaseOrderItemService,
                                  FileStorageService fileStorageService,
                                  IExcelHelper excelHelper,
                                  ITransactionNavigationHelper transactionNavigationHelper,
                                  OrderCurrencyItemMapper orderCurrencyItemMapper,
                                  LandedCostInfoDetailedPanelViewModel landedCostInfoDetailedPanelViewModel,
                                  SaleOrderService saleOrderService,
                                  ColumnSelectorViewModel columnSelector,
                                  IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
                                  DialogHelper dialogHelper,
                                  AddressMapper addressMapper,
                                  ReportsPrintService reportsPrintService,
                                  UserTaskService userTaskService,
                                  WebPortalNavigationHelper webPortalNavigationHelper,
                                  ModulesViewModel modulesViewModel,
                                  ECommerceChannelService eCommerceChannelService,
                                  ItemChannelInfoDetailedPanelViewModel itemChannelInfoDetailedPanelViewModel,
                                  PurchaseOrderSplitManager purchaseOrderSplitManager,
                                  VendorLinkedItemsPanelViewModel vendorLinkedItemsPanelViewModel,
                                  AllocationManagerService allocationManagerService,
                                  HotKeysService hotKeysService,
                                  SaleOrderMarkerWizardPanelViewModel saleOrderMarkerWizardPanelViewModel,
                                  ItemWarehouseInfoDetailedViewModel itemWarehouseInfoDetailedViewModel,
                                  ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
                                  ReportDataSourceService reportDataSourceService,
                                  ProductionDoorStickerLabelService productionDoorStickerLabelService,
                                  LabelService labelService,
                                  IFormBuilderSettingsManager formBuilderSettingsManager,
                                  ItemStockDetailedViewModel itemStockDetailedViewModel,
                                  ItemVendorPriceHistoryDetailedViewModel itemVendorPriceHistoryDetailedViewModel,
                                  SecurityManager securityManager,
                                  OrderChecklistManager orderChecklistManager,
                                  OrderChecklistService orderChecklistService,
                                  ISuppressViewModelManager suppressViewModelManager,
                                  ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper,
                                  ISendNotificationManager sendNotificationManager,
                                  IErrorsResultProvider errorsResultProvider,
                                  DynamicDictionaryService dynamicDictionaryService,
                                  RefreshPurchaseOrderItemsCommand refreshPurchaseOrderItemsCommand,
                                  BillPrintService billPrintService,
                                  BulkSendEmailViewModel bulkSendEmailPanel,
                                  DocumentTagService documentTagService,
                                  AttentionNeededReasonService attentionNeededReasonService,
                                  DocumentTagAttentionController tagAttentionController,
                                  AddressManager addressManager,
                                  IPurchaseOrderBoxLabelAdapter boxLabelAdapter,
                                  VendorRoutingZonePrefill vendorRoutingZonePrefill)
    : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService,
        transactionNavigationHelper, updateOrderItemRowNumberHelper)
{
    // Sets the items radio option as checked when the view model is first built.
    _itemsRadioButtonIsChecked = true;

    PurchaseOrderRequestListShortViewModel = purchaseOrderRequestListShortViewModel;
    // The request list panel gets this view model as its parent before any manager is initialized,
    // so it can reach the order from the start.
    PurchaseOrderRequestListShortViewModel.ParentViewModel = this;

    OrderAllocationPanelViewModel = orderAllocationPanelViewModel;
    // The allocation panel is given the purchase order service to work with, rather than a parent
    // reference like the other panels.
    OrderAllocationPanelViewModel.Service = purchaseOrderService;

    PurchaseOrderItemWarehousesListViewModel = purchaseOrderItemWarehousesListViewModel;
    PurchaseOrderItemWarehousesListViewModel.ParentViewModel = this;

    OrderCurrencyViewModel = orderCurrencyViewModel;

    OrderCurrencyViewModel.ParentViewModel = this;
    // The currency panel hands converted amounts back through ApplyAmount, which receives an
    // ApplyAmountActionParam.
    OrderCurrencyViewModel.ApplyAmount = new WeakAction<ApplyAmountActionParam>(ApplyAmount);

    // Both event arguments are ignored; any currency change simply runs OnChangeCurrency.
    OrderCurrencyViewModel.CurrencyChanged.Add((_, _) => OnChangeCurrency());

    PurchaseOrderLinkToCltViewModel = purchaseOrderLinkToCltViewModel;
    PurchaseOrderLinkToCltViewModel.ParentViewModel = this;

    _fileStorageService = fileStorageService;

    ActionsManagerPanel = purchaseOrderActionsManagerPanelViewModel;
    _transactionNavigationHelper = transactionNavigationHelper;

    _itemService = itemService;
    _vendorService = vendorService;
    _messageDialog = messageDialog;
    _purchaseOrderService = purchaseOrderService;
    _purchaseOrderPrintService = purchaseOrderPrintService;
    _purchaseOrder3PlPrintService = purchaseOrder3PlPrintService;

    _truckTypeService = truckTypeService;
    _zoneService = zoneService;
    _navigationExplorer = navigationExplorer;
    _truckTypeProvider = truckTypeProvider;
    // The truck type provider needs the same view params and the edit dialog function before
    // AddNewTruckTypeCommand can call its Add method.
    _truckTypeProvider.ViewParams = viewParams;
    _truckTypeProvider.ShowEditDialogFunc = navigationExplorer.ShowTruckTypeEditDialog;

    _brandService = brandService;
    _categoryService = categoryService;
    _paymentTermService = paymentTermService;

    _saleOrderService = saleOrderService;

    _dialogHelper = dialogHelper;
    _addressMapper = addressMapper;

    _reportsPrintService = reportsPrintService;

    _userTaskService = userTaskService;
    _webPortalNavigationHelper = webPortalNavigationHelper;
    _eCommerceChannelService = eCommerceChannelService;
    _reportDataSourceService = reportDataSourceService;
    _productionDoorStickerLabelService = productionDoorStickerLabelService;
    _labelService = labelService;

    _securityManager = securityManager;
    _orderChecklistManager = orderChecklistManager;
    _orderChecklistService = orderChecklistService;
    _suppressViewModelManager = suppressViewModelManager;
    _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
    _addressManager = addressManager;
    _boxLabelAdapter = boxLabelAdapter;

    // The expense collection starts empty and is created before the managers below receive this
    // view model, so it is never null when they run.
    _expenses = new ObservableRangeCollection<PurchaseOrderExpenseViewModel>();

    _purchaseOrderInitManager = purchaseOrderInitManager;
    // When this runs, fields assigned further down, such as _purchaseOrderUtilsManager,
    // _companySettingsProvider, _warehouseService and AttachFilesList, are still unset, so
    // Initialize can only rely on what is assigned above this line; moving this call changes what
    // the manager sees.
    _purchaseOrderInitManager.Initialize(this);

    _purchaseOrderSplitManager = purchaseOrderSplitManager;
    // The split manager is initialized right after the init manager and also sees only the
    // assignments made above it.
    _purchaseOrderSplitManager.Initialize(this);

    _purchaseOrderUtilsManager = purchaseOrderUtilsManager;
    _purchaseOrderRequestService = purchaseOrderRequestService;

    _companySettingsProvider = companySettingsProvider;

    _warehouseService = warehouseService;

    // The utils manager is initialized after the company settings provider and warehouse service
    // are assigned, unlike the init and split managers.
    _purchaseOrderUtilsManager.Initialize(this);

    _purchaseOrderItemService = purchaseOrderItemService;
    _orderCurrencyItemMapper = orderCurrencyItemMapper;

    _hotKeysService = hotKeysService;
    _excelHelper = excelHelper;

    AttachFilesList = attachFilesListViewModel;
    LandedCostInfoDetailedPanelViewModel = landedCostInfoDetailedPanelViewModel;
    ColumnSelector = columnSelector;
    ModulesViewModel = modulesViewModel;
    ItemChannelInfoDetailedPanel = itemChannelInfoDetailedPanelViewModel;
    VendorLinkedItemsPanelViewModel = vendorLinkedItemsPanelViewModel;
    // The vendor linked items panel gets this view model as its parent, like the other child
    // panels.
    VendorLinkedItemsPanelViewModel.ParentViewModel = this;

    SaleOrderMarkerWizardPanelViewModel = saleOrderMarkerWizardPanelViewModel;
    // The marker wizard panel gets this view model as its parent.
    SaleOrderMarkerWizardPanelViewModel.ParentViewModel = this;

    ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
    ItemWarehouseInfoDetailedViewModel = itemWarehouseInfoDetailedViewModel;

    _allocationManagerService = allocationManagerService;
    _formBuilderSettingsManager = formBuilderSettingsManager;

    ItemStockDetailedViewModel = itemStockDetailedViewModel;

    PriceHistoryDetailedPanelViewModel = itemVendorPriceHistoryDetailedViewModel;
    // The vendor price history panel gets this view model as its parent; the stock panel assigned
    // just above gets no parent reference.
    PriceHistoryDetailedPanelViewModel.ParentViewModel = this;

    _sendNotificationManager = sendNotificationManager;
    _errorsResultProvider = errorsResultProvider;
    _dynamicDictionaryService = dynamicDictionaryService;

    _refreshPurchaseOrderItemsCommand = refreshPurchaseOrderItemsCommand;
    _billPrintService = billPrintService;
    _documentTagService = documentTagService;
    _attentionNeededReasonService = attentionNeededReasonService;
    _tagAttentionController = tagAttentionController;

    BulkSendEmailPanel = bulkSendEmailPanel;

    _vendorRoutingZonePrefill = vendorRoutingZonePrefill;
}

/// <summary>
/// Sorting takes a SortModel as its command parameter; ClearSortingCommand below takes none.
/// </summary>
public DelegateCommand SortCommand => GetCommand<DelegateCommand, SortModel>(() => SortCommand, SortItems);

public DelegateCommand ClearSortingCommand => GetCommand(() => ClearSortingCommand, ClearSorting);

/// <summary>
/// The vendor cost history, stock and incoming purchase order commands each take the item row the
/// user acted on as their parameter.
/// </summary>
public DelegateCommand ViewVendorCostHistoryCommand =>
    GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => ViewVendorCostHistoryCommand, ViewItemPriceHistory);

public DelegateCommand ViewItemStockCommand =>
    GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => ViewItemStockCommand, ViewItemStock);

public DelegateCommand ViewIncomingPoCommand =>
    GetCommand<DelegateCommand, PurchaseOrderItemViewModel>(() => ViewIncomingPoCommand, ViewIncomingPo);

/// <summary>
/// The save commands take the child control they are invoked from, and each has its own can-execute
/// check.
/// </summary>
public AsyncDelegateCommand<BaseChildControl> SaveDraftCommand =>
    GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveDraftCommand, DraftSave,
        CanDraftSave);

/// <summary>
/// The normal receipt and the drop ship receipt share CanSaveAndReceiptOrder, so both are enabled
/// and disabled together.
/// </summary>
public AsyncDelegateCommand<BaseChildControl> SaveAndReceiptCommand =>
    GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveAndReceiptCommand,
        SaveAndReceipt, CanSaveAndReceiptOrder);

/// <summary>
/// This command creates a sale order from the order and is gated by CanCreateSaleOrder.
/// </summary>
public AsyncDelegateCommand<BaseChildControl> CreateSaleOrderCommandCommand =>
    GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => CreateSaleOrderCommandCommand,
        CreateSaleOrder, CanCreateSaleOrder);

public AsyncDelegateCommand<BaseChildControl> SaveAndDropShipReceiptCommand =>
    GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(() => SaveAndDropShipReceiptCommand,
        SaveAndDropShipReceipt, CanSaveAndReceiptOrder);

/// <summary>
/// The vendor, checklist, truck type and zone lookups all take a SearchFilterModel and run
/// asynchronously.
/// </summary>
public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand,
        SearchVendorsByName);

public AsyncDelegateCommand<SearchFilterModel> SearchChecklistsCommand =>
    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChecklistsCommand,
        SearchChecklists);

/// <summary>
/// The typed text is passed to AddNewVendor as the new vendor's name.
/// </summary>
public AsyncDelegateCommand<string> AddNewVendorCommand =>
    GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewVendorCommand, AddNewVendor);

public DelegateCommand OpenVendorEditCommand =>
    GetCommand<DelegateCommand>(() => OpenVendorEditCommand, OpenVendorEdit);

/// <summary>
/// Opening the vendor list is gated by CanOpenVendorList; opening the vendor editor has no
/// can-execute check.
/// </summary>
public DelegateCommand OpenVendorListCommand =>
    GetCommand<DelegateCommand>(() => OpenVendorListCommand, OpenVendorList, CanOpenVendorList);

/// <summary>
/// Export is enabled only while CanExportItemBarcodes holds, which ExportItemBarcodes depends on
/// for Model.Id.
/// </summary>
public SimpleAsyncDelegateCommand ExportItemBarcodesCommand =>
    GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportItemBarcodesCommand, ExportItemBarcodes,
        CanExportItemBarcodes);

public SimpleAsyncDelegateCommand PrintProductionLabelWithPriceCommand =>
    GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintProductionLabelWithPriceCommand,
        PrintProductionLabelWithPrice);

public SimpleAsyncDelegateCommand PrintProductionLabelWithoutPriceCommand =>
    GetAsyncCommand<SimpleAsyncDelegateCommand>(() => PrintProductionLabelWithoutPriceCommand,
        PrintProductionLabelWithoutPrice);

public SimpleAsyncDelegateCommand OpenTasksListCommand =>
    GetAsyncCommand<SimpleAsyncDelegateCommand>(() => OpenTasksListCommand,
        OpenTasksList);

/// <summary>
/// The task to open on the web arrives as an INameModel parameter.
/// </summary>
public DelegateCommand OpenTaskInWebCommand =>
    GetCommand<DelegateCommand, INameModel>(() => OpenTaskInWebCommand, OpenTaskInWeb);

public DelegateCommand AddNewUserTaskCommand =>
    GetCommand<DelegateCommand>(() => AddNewUserTaskCommand, AddNewUserTask);

/// <summary>
/// Completed tasks can be listed only while CanOpenCompletedTask allows it.
/// </summary>
public SimpleAsyncDelegateCommand CompletedTasksListCommand =>
    GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CompletedTasksListCommand, CompletedTasksList,
        CanOpenCompletedTask);

public AsyncDelegateCommand<SearchFilterModel> SearchTruckTypesByNameCommand =>
    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchTruckTypesByNameCommand, SearchTruckTypesByName);

public AsyncDelegateCommand<SearchFilterModel> SearchZonesCommand =>
    GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchZonesCommand,
        SearchZones);

/// <summary>
/// The typed name goes to the truck type provider, which opens the edit dialog set in the
/// constructor. The callback puts the new model at index 0 of TruckTypes and selects it, so it
/// shows first and becomes the order's truck type.
/// </summary>
public DelegateCommand AddNewTruckTypeCommand =>
    GetCommand<DelegateCommand, string>(() => AddNewTruckTypeCommand, name =>
        _truckTypeProvider.Add(name, model =>
        {
            TruckTypes.Insert(0, model);
            TruckType = model;
        }));

public SimpleAsyncDelegateCommand AddNewVendorContactCardCommand =>
    GetAsyncCommand<SimpleAsyncDelegateCommand>(() => AddNewVendorContactCardCommand, AddNewVendorContactCard);

/// <summary>
/// Suggesting an order is gated by CanSuggestPoSafetyStock.
/// </summary>
public DelegateCommand SuggestPoCommand =>
    GetAsyncCommand(() => SuggestPoCommand, SuggestPo, CanSuggestPoSafetyStock);

/// <summary>
/// Requests can be opened only while ShowPoRequests is true and a warehouse is selected; clearing
/// either one disables the command.
/// </summary>
public SimpleAsyncDelegateCommand PoRequestsCommand =>
    GetAsyncCommand(() => PoRequestsCommand, PoRequests, () => ShowPoRequests && SelectedWarehouse != null);

public IList<ActionModel> Actions { get; } = new List<ActionModel>();

/// <summary>
/// A fresh options object is created for each view model, so instances never share options.
/// </summary>
public AutoOpenShippingDateTimeOptions AutoOpenOptions { get; set; } = new();

/// <summary>
/// Starts as true for each new view model; callers may change it before saving.
/// </summary>
public bool MergeBeforeSave { get; set; } = true;

/// <summary>
/// The currency panel has written the order's currency and exchange rate: the bound currency
/// fields and the totals are refreshed and the order is marked changed.
/// </summary>
private void OnChangeCurrency()
{
    RaisePropertyChanged(() => Currency);
    RaisePropertyChanged(() => CurrencyTotal);
    // The totals are recomputed before IsChanged is set, so anything reacting to the change flag
    // sees the new amounts.
    UpdateTotal();
    IsChanged = true;
}

/// <summary>
/// Opens the contact card editor for the selected vendor, saving the new card at once; the card
/// list is reloaded and the new card joins the selected recipients.
/// </summary>
private async Task AddNewVendorContactCard()
{
    // With no vendor selected, or a vendor without an id, there is nothing to attach a card to, so
    // the method returns without showing anything.
    if (SelectedVendor?.Id == null)
    {
        return;
    }

    // The dialog reads its input from ViewParams["InputParameter"]. SaveImmediately asks it to
    // store the card itself, and Groups starts as an empty list so the new card belongs to no
    // group.
    ViewParams["InputParameter"] = new OMS.Domain.Models.Vendor.ContactCard.VendorCreateContactCardModel
    {
        VendorId = SelectedVendor.Id.Value,
        SaveImmediately = true,
        Groups = new List<OMS.Domain.Models.Vendor.ContactCard.VendorContactGroupModel>()
    };

    // The dialog returns the new card's id; a closed or cancelled dialog yields the default value
    // 0.
    var contactCardId = _navigationExplorer.ShowVendorContactCardEditDialog().GetOutputResult<long>();

    // An id of 0 means no card was saved, so the card list is left as it is.
    if (contactCardId == default)
    {
        return;
    }

    // The list is reloaded so that the card just saved appears in ContactCards and can be found by
    // id.
    await SearchVendorContactCards();

    var newCard = ContactCards?.FirstOrDefault(x => x.Id == contactCardId);

    // The card is added only if it was found and SelectedContactCard exists and lacks it. When
    // SelectedContactCard is null, Contains gives null, which is not false, so nothing is added; a
    // card already selected is not added twice.
    if (newCard != null && SelectedContactCard?.Contains(newCard) == false)
    {
        SelectedContactCard.Add(newCard);
    }
}

/// <summary>
/// Saves the item barcodes of the saved order as an Excel file the user picks; cancelling the
/// dialog exports nothing.
/// </summary>
private async Task ExportItemBarcodes()
{
    // The suggested name is the order number followed by "_Barcodes.xlsx"; for order number 1045
    // that is 1045_Barcodes.xlsx.
    var dialog = new Microsoft.Win32.SaveFileDialog
    {
        Filter = "Excel files (*.xlsx)|*.xlsx",
        FileName = $"{Number}_Barcodes.xlsx",
        RestoreDirectory = true
    };

    // ShowDialog returns a nullable bool, so both false and null count as cancelled.
    if (dialog.ShowDialog() != true)
    {
        return;
    }

    // Model.Id.Value relies on CanExportItemBarcodes having confirmed that the order is saved. The
    // report stream and the file are both disposed when the method ends, whether it succeeds or
    // throws.
    await using var report = await _purchaseOrderPrintService.BuildPurchaseOrderBarcodesExcelReportById(Model.Id.Value);
    // FileMode.Create replaces any file already at the chosen path instead of appending to it.
    await using var file = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
    await report.CopyToAsync(file);
}

/// <summary>
/// Barcodes are exported from the saved order, so it needs an id and at least one item line.
/// </summary>
private bool CanExportItemBarcodes()
{
    // Returns false when there is no model, the order has no id yet, OrderItems is null, or every
    // line is an empty item row; for example, an order whose two lines are both empty rows cannot
    // be exported.
    return Model?.Id != null && OrderItems?.Any(x => !x.IsEmptyItem) == true;
}
}
