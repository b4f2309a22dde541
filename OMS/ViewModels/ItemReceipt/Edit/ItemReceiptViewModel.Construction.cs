/*
 * Builds the item receipt edit screen and gives it its commands, panel view models and simple
 * settings. The constructor hands the shared navigation, validation and messaging services to the
 * base class and keeps the rest in fields or properties. It also points several panels back at
 * this view model as their parent, gives the allocation panel the receipt service, and subscribes
 * to the actions panel's Saved event. Each command property passes a lambda of itself to
 * GetCommand or GetAsyncCommand, together with its handler and sometimes a can-execute check. The
 * view params decide whether an existing receipt is opened by Id or a new one starts from an input
 * parameter. The production label prints run only after CheckChangedAndQuickSave returns true, and
 * the location search pages its results into Locations.
 */
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Core.Base.Security;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.Vendor;
using OMS.Helpers.CartonLabelPrint;
using OMS.Helpers.Report;
using OMS.Managers;
using OMS.Managers.InventoryLocations;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.Quoting;
using OMS.Quoting.Models;
using OMS.Remote;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.User;
using OMS.Schedule.Helpers.Report;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Excel;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.BoxLabel.Adapters;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Modules;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels.ItemReceiptItemWarehouseInfo;
using OMS.ViewModels.ItemReceipt.Edit.Managers;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.LocationTags;
using OMS.ViewModels.SaleOrder.Edit.MarkerWizard;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace OMS.ViewModels.ItemReceipt.Edit
{
    public partial class ItemReceiptViewModel : BaseOrderWithCustomDataViewModel<ItemReceiptModel, ItemReceiptItemModel, ItemReceiptItemViewModel>, IOrderViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<ItemReceiptModel>, IContainsMarkerDetailedPanel
    {



        /// <summary>
        /// Get-only and created here, so the instance bound to this property is never replaced;
        /// callers change its contents instead.
        /// </summary>
        public ObservableCollection<LocationTagsSectionViewModel> LocationTagSections { get; } = new ObservableCollection<LocationTagsSectionViewModel>();

        /// <summary>
        /// Seven of the dependencies go to the base constructor and the rest are kept here. Panels
        /// that need to reach the receipt get this instance as their ParentViewModel. Each panel
        /// that is wired this way must already exist when the constructor runs, because its
        /// properties are set right after assignment.
        /// </summary>
        public ItemReceiptViewModel(IValidationManager validationManager, ViewParams viewParams, VendorService vendorService, NavigationExplorer navigationExplorer, NavigationManager navigationManager, Remote.Services.Item.ItemService itemService, Utils.Helpers.Messenger.Messenger messenger, UserOrderActivityService userOrderActivityService, ItemReceiptInitManager itemReceiptInitManager, ItemReceiptSaveManager itemReceiptSaveManager, ItemReceiptPartialReceivePanelViewModel partialReceivePanelViewModel, OrderAllocationOrderPanelViewModel orderAllocationPanelViewModel, ItemReceiptPriceDetailsPanelViewModel priceDetailsPanelViewModel, WarehouseService warehouseService, PaymentTermService paymentTermService, AttachFilesListViewModel attachFilesListViewModel, ItemReceiptPrintService itemReceiptPrintService, FreightPackingService freightPackingService, MessageDialog messageDialog, ItemReceiptLabelPrintHelper itemReceiptLabelPrintHelper, ItemReceiptService itemReceiptService, DeleteItemReceiptPanelViewModel deleteItemReceiptPanelViewModel, ItemReceiptConvertToDraftPanelViewModel itemReceiptConvertToDraftPanelViewModel, Remote.Services.Customer.CustomerService customerService, ITransactionNavigationHelper transactionNavigationHelper, Utils.Helpers.IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper, ColumnSelectorViewModel columnSelector, ScanItemsDetailedPanelViewModel scanItemsDetailedPanelViewModel, ItemReceiptItemService itemReceiptItemService, ScanLogService scanLogService, AddressMapper addressMapper, ReportsPrintService reportsPrintService, ModulesViewModel modulesViewModel, Remote.Services.ECommerce.ECommerceChannelService eCommerceChannelService, ItemChannelInfoDetailedPanelViewModel itemChannelInfoDetailedPanelViewModel, CompanySettingsProvider companySettingsProvider, Remote.Services.InventoryLocationService inventoryLocationService, ItemReceiptActionsManagerPanelViewModel itemReceiptActionsManagerPanelViewModel, ProductionDoorStickerLabelService productionDoorStickerLabelService, IExcelHelper excelHelper, Utils.Helpers.DialogHelper dialogHelper, ItemReceiptReportService itemReceiptReportService, InventoryLocationsManager inventoryLocationsManager, ItemReceiptItemMapper itemReceiptItemMapper, IFormBuilderSettingsManager formBuilderSettingsManager, ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel, SecurityManager securityManager, PalletService palletService, OrderChecklistManager orderChecklistManager, OrderChecklistService orderChecklistService, ICartonCaseManager cartonCaseManager, ISuppressViewModelManager suppressViewModelManager, IArchiveItemManager archiveItemManager, ICalculateSubtotalAmountHelper calculateSubtotalAmountHelper, SaleOrderMarkerWizardPanelViewModel saleOrderMarkerWizardPanelViewModel, SerialCatalogService serialCatalogService, UploadSerialNumbersManager uploadSerialNumbersManager, DynamicDictionaryService dynamicDictionaryService, ItemReceiptItemWarehouseInfoDetailedPanelViewModel itemReceiptItemWarehouseInfoDetailedPanelViewModel, AddressManager addressManager, CommandExecutionManager commandExecutionManager, IItemReceiptBoxLabelAdapter boxLabelAdapter, LocationTagsController locationTagsController) : base(validationManager, viewParams, navigationManager, messenger, userOrderActivityService, transactionNavigationHelper, updateOrderItemRowNumberHelper)
        {
            _vendorService = vendorService;
            _itemService = itemService;
            _navigationExplorer = navigationExplorer;
            _itemReceiptInitManager = itemReceiptInitManager;
            _itemReceiptSaveManager = itemReceiptSaveManager;
            _warehouseService = warehouseService;
            _paymentTermService = paymentTermService;
            PartialReceivePanel = partialReceivePanelViewModel;
            _itemReceiptPrintService = itemReceiptPrintService;
            _messageDialog = messageDialog;
            _itemReceiptService = itemReceiptService;
            _itemReceiptLabelPrintHelper = itemReceiptLabelPrintHelper;
            _freightPackingService = freightPackingService;
            _customerService = customerService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _eCommerceChannelService = eCommerceChannelService;
            _securityManager = securityManager;
            _orderChecklistManager = orderChecklistManager;
            _orderChecklistService = orderChecklistService;
            _cartonCaseManager = cartonCaseManager;
            _suppressViewModelManager = suppressViewModelManager;
            _archiveItemManager = archiveItemManager;
            _calculateSubtotalAmountHelper = calculateSubtotalAmountHelper;
            _palletService = palletService;
            _dynamicDictionaryService = dynamicDictionaryService;
            _itemReceiptItemWarehouseInfoDetailedPanelViewModel = itemReceiptItemWarehouseInfoDetailedPanelViewModel;
            _addressManager = addressManager;

            ModulesViewModel = modulesViewModel;
            ItemChannelInfoDetailedPanel = itemChannelInfoDetailedPanelViewModel;
            _companySettingsProvider = companySettingsProvider;
            _inventoryLocationService = inventoryLocationService;
            _productionDoorStickerLabelService = productionDoorStickerLabelService;
            OrderAllocationPanelViewModel = orderAllocationPanelViewModel;
            // The allocation panel does its work through the receipt service. The cast is a direct
            // cast, so if the injected ItemReceiptService did not implement
            // IOrderAllocationService, construction would throw InvalidCastException.
            OrderAllocationPanelViewModel.Service = (IOrderAllocationService)itemReceiptService;
            PriceDetailsPanelViewModel = priceDetailsPanelViewModel;
            AttachFilesList = attachFilesListViewModel;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
            SaleOrderMarkerWizardPanelViewModel = saleOrderMarkerWizardPanelViewModel;
            _serialCatalogService = serialCatalogService;
            _uploadSerialNumbersManager = uploadSerialNumbersManager;
            // The marker wizard needs the receipt it works on, so it receives this view model as
            // its parent before any command can open it.
            SaleOrderMarkerWizardPanelViewModel.ParentViewModel = this;

            DeleteItemReceiptPanelViewModel = deleteItemReceiptPanelViewModel;
            DeleteItemReceiptPanelViewModel.ParentViewModel = this;

            ConvertToDraftPanelViewModel = itemReceiptConvertToDraftPanelViewModel;
            ConvertToDraftPanelViewModel.ParentViewModel = this;

            ScanItemsDetailedPanelViewModel = scanItemsDetailedPanelViewModel;
            // The scan panel is shared between order kinds and needs to know it is serving an item
            // receipt before it is shown.
            ScanItemsDetailedPanelViewModel.OrderType = BusinessObjectType.ItemReceipt;

            _itemReceiptItemService = itemReceiptItemService;
            _scanLogService = scanLogService;
            _addressMapper = addressMapper;
            _reportsPrintService = reportsPrintService;

            ColumnSelector = columnSelector;

            ItemReceiptActionsManagerPanelViewModel = itemReceiptActionsManagerPanelViewModel;
            // OnItemReceiptActionsManagerPanelSaved runs each time the actions panel raises Saved.
            // The subscription also keeps a reference to this view model inside the panel for as
            // long as the panel holds the handler.
            ItemReceiptActionsManagerPanelViewModel.Saved += OnItemReceiptActionsManagerPanelSaved;
            // Starts as an empty list rather than null, so code that enumerates Actions before it
            // is filled sees no entries instead of failing.
            Actions = new List<ActionModel>();

            _excelHelper = excelHelper;
            _dialogHelper = dialogHelper;
            _itemReceiptReportService = itemReceiptReportService;
            _inventoryLocationsManager = inventoryLocationsManager;
            _itemReceiptItemMapper = itemReceiptItemMapper;
            _formBuilderSettingsManager=formBuilderSettingsManager;

            _commandExecutionManager = commandExecutionManager;

            _boxLabelAdapter = boxLabelAdapter;

            _locationTagsController = locationTagsController;

            // Each receipt screen gets its own Debouncer, so the debouncing of one open receipt
            // does not affect another.
            _debouncer = new Debouncer();
        }

        #region Command

        /// <summary>
        /// The delete handler ignores any command parameter, and CanDeleteItems decides when the
        /// command is enabled.
        /// </summary>
        public DelegateCommand DeleteOrderItemsCommand => GetCommand(() => DeleteOrderItemsCommand, () => DeleteItems(), CanDeleteItems);
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);
        public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand(() => AddNewItemOrderCommand, AddNewItem);
        public AsyncDelegateCommand<string> OpenAddItemDialogCommand => GetAsyncCommand(() => OpenAddItemDialogCommand, OpenArchiveItemsDialog);
        public AsyncDelegateCommand<string> AddNewVendorCommand => GetAsyncCommand(() => AddNewVendorCommand, AddNewVendor);
        public DelegateCommand OpenVendorEditCommand => GetCommand(() => OpenVendorEditCommand, OpenVendorEdit);
        public DelegateCommand OpenVendorListCommand => GetCommand(() => OpenVendorListCommand, OpenVendorList, CanOpenVendorList);
        /// <summary>
        /// Only the print type comes from the command, so model stays null and isFromSave stays
        /// false; this takes the path that asks about unsaved changes first.
        /// </summary>
        public AsyncDelegateCommand<ItemReceiptLabelPrintType> PrintLabelCommand => GetAsyncCommand(() => PrintLabelCommand, x => PrintLabel(x));
        /// <summary>
        /// CanExportItemBarcodes keeps this command disabled until the receipt has an Id and at
        /// least one line with an item.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportItemBarcodesCommand => GetAsyncCommand(() => ExportItemBarcodesCommand, ExportItemBarcodes, CanExportItemBarcodes);
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehouses);
        public AsyncDelegateCommand<SearchFilterModel> SearchTransferToWarehousesCommand => GetAsyncCommand(() => SearchTransferToWarehousesCommand, SearchTransferToWarehouses);
        /// <summary>
        /// Takes the typed text as a string parameter and hands it to AddNewWarehouse.
        /// </summary>
        public DelegateCommand AddNewWarehouseCommand => GetCommand<string>(() => AddNewWarehouseCommand, AddNewWarehouse);
        public AsyncDelegateCommand<SearchFilterModel> SearchPaymentTermsByNameCommand => GetAsyncCommand(() => SearchPaymentTermsByNameCommand, SearchPaymentTermsByName);
        public DelegateCommand ViewVendorCostHistoryCommand => GetCommand<ItemReceiptItemViewModel>(() => ViewVendorCostHistoryCommand, ViewItemPriceHistory);
        public SimpleAsyncDelegateCommand ScanItemsHistoryCommand => GetAsyncCommand(() => ScanItemsHistoryCommand, ScanItemsHistory);
        /// <summary>
        /// Clearing the filter only sets SearchQuery to null; whatever reacts to that property does
        /// the rest.
        /// </summary>
        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, () => { SearchQuery = null; });
        public DelegateCommand OpenChannelInfoCommand => GetCommand<ItemReceiptItemViewModel>(() => OpenChannelInfoCommand, OpenChannelInfo);
        public SimpleAsyncDelegateCommand PrintProductionLabelCommand => GetAsyncCommand(() => PrintProductionLabelCommand, PrintProductionLabel);
        public SimpleAsyncDelegateCommand PrintProductionLabelWithPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithPriceCommand, PrintProductionLabelWithPrice);
        public SimpleAsyncDelegateCommand PrintProductionLabelWithoutPriceCommand => GetAsyncCommand(() => PrintProductionLabelWithoutPriceCommand, PrintProductionLabelWithoutPrice);
        public DelegateCommand OpenItemQuickViewCommand => GetCommand<long?>(() => OpenItemQuickViewCommand, OpenItemQuickView);
        public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand => GetAsyncCommand(() => LoadLocationItemsByNameCommand, LoadLocationItemsByName);
        public AsyncDelegateCommand<SearchFilterModel> SearchChecklistsCommand => GetAsyncCommand(() => SearchChecklistsCommand, SearchChecklists);
        public DelegateCommand ShowItemMarkerWizardCommand => GetCommand<ItemReceiptItemViewModel>(() => ShowItemMarkerWizardCommand, ShowItemMarkerWizard, CanShowItemMarkerWizard);
        public SimpleAsyncDelegateCommand UploadLotSerialNumbersCommand => GetAsyncCommand(() => UploadLotSerialNumbersCommand, UploadSerialNumbers);
        public DelegateCommand OpenItemWarehouseInfoCommand => GetCommand<ItemReceiptItemViewModel>(() => OpenItemWarehouseInfoCommand, OpenItemWarehouseInfo, CanOpenItemWarehouseInfo);

        #endregion

        /// <summary>
        /// Prints the receipt's labels of the given type. Right after a save the receipt is
        /// printed as saved; otherwise unsaved changes are asked about first.
        /// </summary>
        public Task<bool> PrintLabel(ItemReceiptLabelPrintType printType, ItemReceiptModel model = null, bool isFromSave = false)
        {
            // Print takes its arguments in a different order from this method (isFromSave, model,
            // printType), so keep that order if the call is edited.
            return Print(isFromSave, model, printType);
        }

        /// <summary>
        /// Item barcodes can be exported from a saved receipt that has lines with an item.
        /// </summary>
        private bool CanExportItemBarcodes()
        {
            // For example, a receipt with no Id gives false, as does a null Items list (through ??
            // false) or a list whose rows are all empty or have no SelectedItem.
            return Model?.Id != null && (Items?.Any(x => !x.IsEmptyItem && x.SelectedItem != null) ?? false);
        }

        /// <summary>
        /// Shows the scan panel with the receipt's lines, as the pick order's scan history does; its
        /// Save hands the resolved logs to the receipt (ScanItemsDetailedPanelViewModelOnAddedItems).
        /// </summary>
        private async Task ScanItemsHistory()
        {
            // The scan input is awaited before Show, so the panel opens only after the
            // save-and-load step has finished.
            ScanItemsDetailedPanelViewModel.Show(await SaveAndGetScanItemsInput());
        }

        /// <summary>
        /// The received quantity of each line with an item, for the production labels.
        /// </summary>
        private List<KeyValuePair<long, decimal>> GetProductionLabelItems()
        {
            // Lines that are empty or have no item Id are skipped, and a null ReceivedQty counts
            // as 0. For example, item 7 with no received quantity gives (7, 0). The same item on
            // two lines gives two pairs, because the result is a list and not a dictionary.
            return Items.Where(x => !x.IsEmptyItem && x.SelectedItem?.Id != null)
                        .Select(x => new KeyValuePair<long, decimal>(x.SelectedItem.Id.Value, x.ReceivedQty.GetValueOrDefault()))
                        .ToList();
        }

        /// <summary>
        /// Prints the door sticker labels with prices for the received lines.
        /// </summary>
        private async Task PrintProductionLabelWithPrice()
        {
            // A false result from the check-and-save step stops the print, so labels are only
            // produced once the check passes.
            if (await CheckChangedAndQuickSave(null, true))
            {
                await _productionDoorStickerLabelService.PrintLabelWithPrice(GetProductionLabelItems());
            }
        }

        /// <summary>
        /// Same as the priced version, but it asks the label service for labels without prices.
        /// </summary>
        private async Task PrintProductionLabelWithoutPrice()
        {
            if (await CheckChangedAndQuickSave(null, true))
            {
                await _productionDoorStickerLabelService.PrintLabelWithoutPrice(GetProductionLabelItems());
            }
        }

        /// <summary>
        /// Finds the receive locations of the receipt's warehouse by name for the receipt's
        /// location; the first page replaces the list, later pages add to it.
        /// </summary>
        private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
        {
            // The two null arguments leave those search options unset. When no warehouse is
            // chosen, a null warehouse Id is passed on.
            var locations = await _inventoryLocationsManager.SearchForReceive(filter, null, null, Warehouse?.Id);

            // Skip tells whether this is the first page. For example, a first request with Skip 0
            // and 20 results gives a new 20-item collection, and a later request with Skip 20 adds
            // its results to that collection.
            if (filter.Skip == 0)
            {
                Locations = new ObservableCollection<InventoryLocationDto>(locations);
            }
            else
            {
                foreach (var location in locations)
                {
                    Locations.Add(location);
                }
            }

            // The caller learns whether this page returned anything; an empty page gives false,
            // which can be used to stop asking for more.
            return locations.Any();
        }

        #region Properties
        /// <summary>
        /// The setter raises PropertyChanged every time, even when the new value equals the old
        /// one.
        /// </summary>
        public bool SerialNumberEnabled { get => _serialNumberEnabled; set { _serialNumberEnabled = value; RaisePropertyChanged(() => SerialNumberEnabled); } }

        /// <summary>
        /// This and the other plain auto-properties raise no change notification, so a binding will
        /// not see a value set after it first reads the property.
        /// </summary>
        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        /// <summary>
        /// Replacing the whole collection raises the notification; changes inside it rely on the
        /// collection's own events.
        /// </summary>
        public ObservableRangeCollection<OrderChecklistDto> Checklists { get => _checklists; set { _checklists = value; RaisePropertyChanged(() => Checklists); } }

        public IList<ActionModel> Actions { get; set; }

        public bool LinkItemDescriptionToVendor { get; set; }

        public bool AutomateLinkingItemDescriptionToVendor { get; set; }


        /// <summary>
        /// Like UseCartons below, this flag notifies bindings when it is set, so the UI can react
        /// to it.
        /// </summary>
        public bool UsePallets { get => _usePallets; set { _usePallets = value; RaisePropertyChanged(() => UsePallets); } }



        public bool UseCartons { get => _useCartons; set { _useCartons = value; RaisePropertyChanged(() => UseCartons); } }

        public bool AutomaticallyRoundUpQty { get; set; }


        public bool CanShowAllocation { get; set; }

        /// <summary>
        /// Set only by InitViewParamsInternal, and only when no Id was given; otherwise it stays
        /// null.
        /// </summary>
        public ItemReceiptParamModel ItemReceiptParamModel { get; private set; }

        /// <summary>
        /// An Id takes priority, so a receipt opened by Id ignores any InputParameter. When neither
        /// value is present, both Id and ItemReceiptParamModel keep their current values.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long?>("Id"))
            {
                // HasValue is checked for long? first, so Get is only read when the Id entry
                // exists.
                Id = ViewParams.Get<long?>("Id");
            }
            else if (ViewParams.HasValue<ItemReceiptParamModel>("InputParameter"))
            {
                ItemReceiptParamModel = ViewParams.Get<ItemReceiptParamModel>("InputParameter");
                // The input parameter is removed once read, so a later pass over the same
                // ViewParams does not apply it a second time.
                ViewParams.RemoveParams("InputParameter");
            }
        }


        /// <summary>
        /// These panel properties are filled once in the constructor; the private setters stop
        /// outside code from swapping them.
        /// </summary>
        public ItemReceiptPartialReceivePanelViewModel PartialReceivePanel { get; private set; }
        public OrderAllocationOrderPanelViewModel OrderAllocationPanelViewModel { get; private set; }
        public DeleteItemReceiptPanelViewModel DeleteItemReceiptPanelViewModel { get; private set; }
        public ItemReceiptConvertToDraftPanelViewModel ConvertToDraftPanelViewModel { get; private set; }
        public ItemReceiptPriceDetailsPanelViewModel PriceDetailsPanelViewModel { get; private set; }
        public ScanItemsDetailedPanelViewModel ScanItemsDetailedPanelViewModel { get; private set; }
        public ItemChannelInfoDetailedPanelViewModel ItemChannelInfoDetailedPanel { get; private set; }
        public ItemReceiptActionsManagerPanelViewModel ItemReceiptActionsManagerPanelViewModel { get; private set; }
        /// <summary>
        /// Unlike its neighbours, this panel property has a public setter, so outside code can
        /// replace it after construction.
        /// </summary>
        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }
        /// <summary>
        /// Get-only with no setter, so the wizard given to the constructor stays the one used for
        /// the life of this view model.
        /// </summary>
        public SaleOrderMarkerWizardPanelViewModel SaleOrderMarkerWizardPanelViewModel { get; }

        public ItemReceiptItemWarehouseInfoDetailedPanelViewModel ItemReceiptItemWarehouseInfoDetailedPanelViewModel { get; private set; }


        #endregion
    }
}
