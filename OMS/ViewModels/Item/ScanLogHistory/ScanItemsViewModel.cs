/*
 * Drives a scanning screen that records item quantities against an order, as normal scan rows or
 * as exception rows. Search text or a camera barcode goes through SearchItemInternalAsync. Exactly
 * one match is loaded by SetItemAsync, which copies the matching row of the order's receipt list
 * into a fresh Model. No match, several matches or an item missing from the order switches the
 * screen to exception mode. Enter then routes to LogAndContinueAsync or SaveAndContinueAsync. Both
 * build rows through GetModels (one per serial number when any exist), send them to the scan-log
 * service, merge them into the shared _receiptItems list and reset the form through ResetAsync.
 * InitViewParamsInternal must run before InitializeInternal, because the field map is chosen by
 * OrderType and reads the loaded settings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ScanLog;
using OMS.Domain.Models.ShipOrders;
using OMS.Domain.Models.Storage;
using OMS.Helpers.Report;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.ScanLog;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Managers.Barcode;
using OMS.Shared.Common.Managers.Barcode.Models;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Dictionary.CustomDictionary;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.Models.Shared.ShipOrder;

namespace OMS.ViewModels.Item.ScanLogHistory;

public partial class ScanItemsViewModel : EditViewModel<ScanItemModel>
{
    private ObservableCollection<InventoryLocationDto> _locations;
    private ObservableRangeCollection<SellingItemModel> _items;
    /// <summary>
    /// Rows of the order passed in by the caller; saves and logs add to these rows in place, so a
    /// later scan of the same item finds the updated quantity.
    /// </summary>
    private List<ScanItemModel> _receiptItems;
    private string _searchQuery;
    private SellingItemModel _selectedItem;
    private bool _itemNotFoundValidationVisible;
    private string _search;
    private SetFocusModel _qtyCasePackFieldFocusModel;
    private SetFocusModel _autoCompleteFieldFocusModel;
    private SetFocusModel _scannedQtyFieldFocusModel;
    private bool _usePallets;
    private bool _useCases;
    private bool _isExceptionMode;
    private decimal _totalQty;
    private bool _hasCustomDictionary;
    private ICustomDictionaryOrderSelectorViewModel _customDictionarySelectorViewModel;
    private Stream _imageStream;
    private bool _itemFoundMoreThanOneItemValidationVisible;
    private SetFocusModel _searchFieldFocusModel;
    private ObservableRangeCollection<PalletListDto> _pallets;
    private ObservableRangeCollection<PalletListDto> _palletsTo;
    private PalletListDto _selectedPallet;
    private PalletListDto _selectedPalletTo;
    private IList<ScanItemFieldType> _fields;
    private SetFocusModel _looseQtyFieldFocusModel;
    /// <summary>
    /// Key under which CommandExecutionManager tracks a running Enter, so a second Enter while one
    /// is in progress returns at once.
    /// </summary>
    private string _saveTag = "SaveTag";
    /// <summary>
    /// Filled only by the bulk serial-number dialog. When it holds any entries, GetModels emits one
    /// row per serial number, each with quantity 1. ResetAsync replaces it with an empty list after
    /// every save.
    /// </summary>
    private IList<string> _serialNumbers;

    private readonly InventoryLocationsManager _inventoryLocationsManager;
    private readonly WarehouseService _warehouseService;
    private readonly ICartonCaseManager _cartonCaseManager;
    private readonly ItemService _itemService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ScanLogService _scanLogService;
    private readonly FileStorageService _fileStorageService;
    private readonly MessageDialog _messageDialog;
    private readonly ScanLogPrintService _scanLogPrintService;
    private readonly CustomDictionaryService _customDictionaryService;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly BarcodeManager _barcodeManager;
    private readonly PalletService _palletService;
    private readonly ShipOrderService _shipOrderService;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly CommandExecutionManager _commandExecutionManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Set when an inventory-warehouse row already has a scanned quantity; it pins Location and
    /// limits pallet search to that location. ResetAsync clears the backing field directly, without
    /// raising a change notification.
    /// </summary>
    private bool _lockLocation;
    private bool _isSerialNumberUnique;
    private bool _trackable;
    private CompanySettingsDto _settings;
    /// <summary>
    /// Maps an order type to a function that yields the input fields shown for it;
    /// InitializeInternal calls it once with the loaded company settings.
    /// </summary>
    private readonly IDictionary<BusinessObjectType, Func<CompanySettingsDto, IList<ScanItemFieldType>>> _fieldsMap;
    private bool _lotNumberedItem;
    private bool _lotNumberedExpirationDateItem;

    public ScanItemsViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        InventoryLocationsManager inventoryLocationsManager,
        ICartonCaseManager cartonCaseManager,
        ItemService itemService,
        NavigationExplorer navigationExplorer,
        ScanLogService scanLogService,
        CompanySettingsProvider companySettingsProvider,
        FileStorageService fileStorageService,
        MessageDialog messageDialog,
        ScanLogPrintService scanLogPrintService,
        CustomDictionaryService customDictionaryService,
        InventoryLocationService inventoryLocationService,
        BarcodeManager barcodeManager,
        PalletService palletService,
        WarehouseService warehouseService,
        ShipOrderService shipOrderService,
        IFormBuilderSettingsManager formBuilderSettingsManager,
        CommandExecutionManager commandExecutionManager
    ) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _inventoryLocationsManager = inventoryLocationsManager;
        _cartonCaseManager = cartonCaseManager;
        _itemService = itemService;
        _navigationExplorer = navigationExplorer;
        _scanLogService = scanLogService;
        _fileStorageService = fileStorageService;
        _messageDialog = messageDialog;
        _scanLogPrintService = scanLogPrintService;
        _customDictionaryService = customDictionaryService;
        _inventoryLocationService = inventoryLocationService;
        _barcodeManager = barcodeManager;
        _palletService = palletService;
        _warehouseService = warehouseService;
        _shipOrderService = shipOrderService;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _commandExecutionManager = commandExecutionManager;
        _serialNumbers = new List<string>();
        _fields = new List<ScanItemFieldType>();
        _companySettingsProvider = companySettingsProvider;
        // Case fields are added only when cases are enabled: true gives CasePack and QtyCasePack,
        // false gives an empty list.
        Func<bool, IList<ScanItemFieldType>> packageCases =
            (enabled) =>
                enabled ? new List<ScanItemFieldType>()
                {
                    ScanItemFieldType.CasePack,
                    ScanItemFieldType.QtyCasePack
                } : new List<ScanItemFieldType>();
        
        // Reads the UseCases property when it is invoked, not when it is built, so the property
        // must be set first. Example: cases on, serial numbers enabled for some items and lot
        // numbers enabled gives Pallet, ScannedQty, CasePack, QtyCasePack, SerialNumber,
        // LotNumber.
        Func<CompanySettingsDto, IList<ScanItemFieldType>> purchaseFieldsMap = 
            (CompanySettingsDto settings) =>
            {
                var ret = new List<ScanItemFieldType>()
                {
                    ScanItemFieldType.Pallet,
                    ScanItemFieldType.ScannedQty
                };
                ret.AddRange(packageCases(UseCases));
                if (settings.EnableSerializedNumberForSomeInventoryItems ||
                    settings.EnableSerializedNumberForAllInventoryItems)
                {
                    ret.Add(ScanItemFieldType.SerialNumber);
                }

                if (settings.EnableLotNumberForSomeInventoryItems)
                {
                    ret.Add(ScanItemFieldType.LotNumber);
                }

                if (settings.EnableExpirationDateForLotNumberedItems)
                {
                    ret.Add(ScanItemFieldType.ExpirationDate);
                }
                
                return ret;
            };
        
        // Uses LooseQty in place of Pallet and ignores the settings, so serial, lot and expiration
        // fields never appear for these order types.
        Func<CompanySettingsDto, IList<ScanItemFieldType>> transferFieldsMap =
            (CompanySettingsDto _) =>
            {
                var ret = new List<ScanItemFieldType>()
                {
                    ScanItemFieldType.LooseQty,
                    ScanItemFieldType.ScannedQty
                };
                ret.AddRange(packageCases(UseCases));
                return ret;
            };
        
        // Same fixed list as the pick map below: Pallet, ScannedQty and the case fields when cases
        // are on.
        Func<CompanySettingsDto, IList<ScanItemFieldType>> salesOrderFieldsMap =
            (CompanySettingsDto _) =>
            {
                var ret = new List<ScanItemFieldType>()
                {
                    ScanItemFieldType.Pallet,
                    ScanItemFieldType.ScannedQty
                };
                ret.AddRange(packageCases(UseCases));
                return ret;
            };
        
        Func<CompanySettingsDto, IList<ScanItemFieldType>> pickOrderFieldsMap =
            (CompanySettingsDto _) =>
            {
                var ret = new List<ScanItemFieldType>()
                {
                    ScanItemFieldType.Pallet,
                    ScanItemFieldType.ScannedQty
                };
                ret.AddRange(packageCases(UseCases));
                return ret;
            };
        
        // Looked up with the indexer, so an OrderType missing from these seven keys makes
        // InitializeInternal throw KeyNotFoundException. PickOrder and ItemReceipt get the list
        // that can include serial, lot and expiration fields; PurchaseOrder gets
        // pickOrderFieldsMap.
        _fieldsMap = new Dictionary<BusinessObjectType, Func<CompanySettingsDto, IList<ScanItemFieldType>>>()
        {
            { BusinessObjectType.PickOrder, purchaseFieldsMap },
            { BusinessObjectType.InventoryTransfer, transferFieldsMap },
            { BusinessObjectType.SaleOrder, salesOrderFieldsMap },
            { BusinessObjectType.PurchaseOrder, pickOrderFieldsMap },
            { BusinessObjectType.ItemReceipt, purchaseFieldsMap },
            { BusinessObjectType.InventoryCountOrder, transferFieldsMap },
            { BusinessObjectType.ShipOrder, salesOrderFieldsMap },
        };
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand =>
        GetAsyncCommand(() => LoadLocationItemsByNameCommand, LoadLocationItemsByName);

    public AsyncDelegateCommand<string> SearchItemCommand => GetAsyncCommand(() => SearchItemCommand, SearchItem);

    public SimpleAsyncDelegateCommand OpenBarcodeLookupCommand =>
        GetAsyncCommand(() => OpenBarcodeLookupCommand, OpenBarcodeLookupAsync);

    /// <summary>
    /// Its can-execute check follows the current mode: CanLogException in exception mode,
    /// CanSaveAndContinue otherwise.
    /// </summary>
    public SimpleAsyncDelegateCommand EnterCommand =>
        GetAsyncCommand(() => EnterCommand, EnterAsync, CanEnter);

    public SimpleAsyncDelegateCommand SaveAndContinueCommand =>
        GetAsyncCommand(() => SaveAndContinueCommand, SaveAndContinueAsync, CanSaveAndContinue);

    /// <summary>
    /// Saves the current rows as exceptions and then runs the dialog's full Save; it is enabled
    /// under the same rule as logging an exception.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveExceptionCommand => GetAsyncCommand(() => SaveExceptionCommand,
        SaveExceptionAsync, (BaseChildControl window) => CanLogException());

    public SimpleAsyncDelegateCommand LogAndContinueCommand =>
        GetAsyncCommand(() => LogAndContinueCommand, LogAndContinueAsync, CanLogException);

    public SimpleAsyncDelegateCommand UploadLogoCommand =>
        GetAsyncCommand(() => UploadLogoCommand, UploadLogoAsync, CanUploadLogo);

    public AsyncDelegateCommand<BaseChildControl> PrintLabelCommand => GetAsyncCommand(() => PrintLabelCommand,
        PrintLabelAsync, (BaseChildControl window) => CanPrintLabel(window));

    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

    /// <summary>
    /// Shares CanUploadLogo's rule, so the camera is available only once an item or a search term
    /// is present.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenCameraCommand =>
        GetAsyncCommand(() => OpenCameraCommand, OpenCameraAsync, CanUploadLogo);

    /// <summary>
    /// Enabled only while the selected item carries at least one ship order.
    /// </summary>
    public SimpleAsyncDelegateCommand GeneratePalletCommand =>
        GetAsyncCommand(() => GeneratePalletCommand, GeneratePallet, CanGeneratePallet);
    
    public SimpleAsyncDelegateCommand GeneratePalletToCommand =>
        GetAsyncCommand(() => GeneratePalletToCommand, GeneratePalletTo);

    public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand =>
        GetAsyncCommand(() => SearchPalletsCommand, SearchPalletsAsync);
    
    public AsyncDelegateCommand<SearchFilterModel> SearchPalletsToCommand =>
        GetAsyncCommand(() => SearchPalletsToCommand, SearchPalletsToAsync);
    
    public DelegateCommand CreateSerialNumbersCommand =>
        GetCommand(() => CreateSerialNumbersCommand, CreateSerialNumbers);

    public IList<ScanItemFieldType> Fields { get => _fields; set => SetProperty(() => Fields, ref _fields, value); }

    /// <summary>
    /// Computed from Fields and not notified when Fields changes, so InitializeInternal raises this
    /// and the two flags below by hand after setting Fields.
    /// </summary>
    public bool HasSerialNumberField => Fields.Contains(ScanItemFieldType.SerialNumber);
    
    public bool HasLotNumberField => Fields.Contains(ScanItemFieldType.LotNumber);

    public bool HasExpirationDateField => Fields.Contains(ScanItemFieldType.ExpirationDate);
    
    public bool LockLocation { get => _lockLocation; set => SetProperty(() => LockLocation, ref _lockLocation, value); }
    /// <summary>
    /// Required only when the caller asked for it through LocationRequired in the input model.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableLocationValidation))]
    public InventoryLocationDto Location { get => Model?.Location; set => SetProperty(() => Location, () => Model.Location, Model, value); }
    public bool HasCustomDictionary { get => _hasCustomDictionary; set => SetProperty(() => HasCustomDictionary, ref _hasCustomDictionary, value); }
    public ICustomDictionaryOrderSelectorViewModel CustomDictionarySelectorViewModel { get => _customDictionarySelectorViewModel; set => SetProperty(() => CustomDictionarySelectorViewModel, ref _customDictionarySelectorViewModel, value); }
    public ObservableCollection<InventoryLocationDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }
    /// <summary>
    /// Flags a fractional case count. Example: 2.5 rounds to 2, which differs from 2.5, so the
    /// warning shows; 3.0 shows none.
    /// </summary>
    public bool WarningsCasePack => CasePack.HasValue && Math.Round(CasePack.Value) != CasePack.Value;
    public bool WarningsPallet => NumberOfPallets.HasValue && Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;
    public string SearchQuery { get => _searchQuery; set => SetProperty(() => SearchQuery, ref _searchQuery, value); }
    public string Search { get => _search; set => SetProperty(() => Search, ref _search, value); }
    public ScanLogExceptionStatus DefaultStatus { get; set; }
    public ScanLogActionType DefaultAction { get; set; }
    /// <summary>
    /// Searching is turned off while an exception is being entered, so the item cannot change in
    /// the middle of an exception.
    /// </summary>
    public bool EnableSearch => !IsExceptionMode;
    public bool IsExceptionMode { get => _isExceptionMode; set => SetProperty(() => IsExceptionMode, ref _isExceptionMode, value); }
    public bool InventoryCountMode { get; set; }
    public ObservableRangeCollection<PalletListDto> Pallets { get => _pallets; set => SetProperty(() => Pallets, ref _pallets, value); }
    public PalletListDto SelectedPallet { get => _selectedPallet; set => SetProperty(() => SelectedPallet, ref _selectedPallet, value); }
    public  ObservableRangeCollection<PalletListDto> PalletsTo { get => _palletsTo; set => SetProperty(() => PalletsTo, ref _palletsTo, value); }
    public  PalletListDto SelectedPalletTo { get => _selectedPalletTo; set => SetProperty(() => SelectedPalletTo, ref _selectedPalletTo, value); }
    public string ExceptionLog { get => Model.ExceptionLog; set => SetProperty(() => ExceptionLog, () => Model.ExceptionLog, Model, value); }
    public string SecondaryLog { get => Model.SecondaryLog; set => SetProperty(() => SecondaryLog, () => Model.SecondaryLog, Model, value); }
    public SetFocusModel QtyCasePackFieldFocusModel => _qtyCasePackFieldFocusModel;
    public bool UsePallets { get => _usePallets; set => SetProperty(() => UsePallets, ref _usePallets, value); }
    public bool UseCases { get => _useCases; set => SetProperty(() => UseCases, ref _useCases, value); }
    public SetFocusModel AutoCompleteFieldFocusModel => _autoCompleteFieldFocusModel;
    public SetFocusModel ScannedQtyFieldFocusModel { get => _scannedQtyFieldFocusModel; set => SetProperty(() => ScannedQtyFieldFocusModel, ref _scannedQtyFieldFocusModel, value); }
    public SetFocusModel SearchFieldFocusModel { get => _searchFieldFocusModel; set => SetProperty(() => SearchFieldFocusModel, ref _searchFieldFocusModel, value); }
    public SetFocusModel LooseQtyFieldFocusModel { get => _looseQtyFieldFocusModel; set => SetProperty(() => LooseQtyFieldFocusModel, ref _looseQtyFieldFocusModel, value); }
    /// <summary>
    /// Picking a suggestion that has an Id starts SetItemAsync without awaiting it. SetItemAsync
    /// writes the backing field and then sets this property to null, and null has no Id, so that
    /// does not start another load.
    /// </summary>
    public SellingItemModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            SetProperty(() => SelectedItem, ref _selectedItem, value);
            if (value?.Id != null)
            {
                SetItemAsync(value).Forget();
            }
        }
    }
    /// <summary>
    /// ScannedQty is required only while LooseQty is empty, and LooseQty only while ScannedQty is
    /// empty, so at least one of the two must be filled.
    /// </summary>
    public bool EnableScannedQtyValidation => LooseQty == null;
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableScannedQtyValidation))]
    public decimal? ScannedQty
    {
        get => Model?.ScannedQty;
        set
        {
            SetProperty(() => ScannedQty, () => Model.ScannedQty, Model, value);
            // Recomputes TotalQty from both quantities every time the scanned quantity changes.
            UpdateTotal();
        }
    }
    public bool EnableLooseQtyValidation => ScannedQty == null;
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(EnableLooseQtyValidation))]
    public decimal? LooseQty { get => Model.LooseQty; set => SetProperty(() => LooseQty, () => Model.LooseQty, Model, value); }
    public decimal? CasePack => Model?.CasePack;
    public decimal? QtyCasePack => Model?.QtyCasePack;
    public decimal? CasePerPallet => Model?.CasePerPallet;
    public decimal? NumberOfPallets => Model?.NumberOfPallets;
    /// <summary>
    /// Required only for lot-numbered items with expiration dates on pick orders, as decided in
    /// SetItemAsync.
    /// </summary>
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(LotNumberedExpirationDateItem))]
    public DateTime? ExpirationDate { get => Model.ExpirationDate; set => SetProperty(() => ExpirationDate, () => Model.ExpirationDate, Model, value); }
    [RequiredRule(Order = 0, IsEnableValidationProperty = nameof(LotNumberedItem))]
    public string LotNumber { get => Model.LotNumber; set => SetProperty(() => LotNumber, () => Model.LotNumber, Model, value); }
    /// <summary>
    /// True for items without serial tracking; a tracked item counts as filled once the dialog has
    /// returned at least one serial number.
    /// </summary>
    public bool IsSerialNumberFilled => !Trackable || _serialNumbers.Count > 0;
    public bool Trackable { get => _trackable; set => SetProperty(() => Trackable, ref _trackable, value); }
    public bool LotNumberedItem { get => _lotNumberedItem; set => SetProperty(() => LotNumberedItem, ref _lotNumberedItem, value); }
    public bool LotNumberedExpirationDateItem { get => _lotNumberedExpirationDateItem; set => SetProperty(() => LotNumberedExpirationDateItem, ref _lotNumberedExpirationDateItem, value); }
    public bool IsPickOrder => OrderType == BusinessObjectType.PickOrder;
    public bool CanEditCases => Model.CanEditCases;
    public bool CanEditPallets => Model.CanEditPallets;
    public bool ItemNotFoundValidationVisible { get => _itemNotFoundValidationVisible; set => SetProperty(() => ItemNotFoundValidationVisible, ref _itemNotFoundValidationVisible, value); }
    public bool ItemFoundMoreThanOneItemValidationVisible { get => _itemFoundMoreThanOneItemValidationVisible; set => SetProperty(() => ItemFoundMoreThanOneItemValidationVisible, ref _itemFoundMoreThanOneItemValidationVisible, value); }
    public decimal TotalQty { get => _totalQty; set => SetProperty(() => TotalQty, ref _totalQty, value); }
    public bool SetAsDefaultLocation => Model.SetAsDefaultLocation;
    public string SearchTerm { get => Model.SearchTerm; set => SetProperty(() => SearchTerm, () => Model.SearchTerm, Model, value); }

    public long? WarehouseId { get; set; }

    public decimal? OrderQty { get; set; }

    public bool EnableLocationValidation { get; set; }
    public InventoryLocationDto DefaultLocation { get; set; }
    public BusinessObjectType EntityType { get; set; }
    public long OrderId { get; set; }
    public IList<NameDto> CurrentShipOrders { get; set; }
    public BusinessObjectType OrderType { get; set; }

    /// <summary>
    /// The setter starts the image load without awaiting it, so ImageStream may still hold the old
    /// picture for a moment after ImageId changes.
    /// </summary>
    public new long? ImageId
    {
        get => Model.ImageId;
        set => SetImageIdAsync(value).Forget();
    }

    public Stream ImageStream => _imageStream;

    /// <summary>
    /// Sets the scanned item's picture and loads it for the view; no picture clears the image.
    /// </summary>
    private async Task SetImageIdAsync(long? imageId)
    {
        Model.ImageId = imageId;
        RaisePropertyChanged(() => ImageId);

        // A null id clears the stream. Any other id loads the file before ImageStream is notified,
        // so the view always sees a stream that matches ImageId.
        _imageStream = imageId.HasValue ? await _fileStorageService.Load(imageId) : null;
        RaisePropertyChanged(() => ImageStream);
    }

    public ObservableRangeCollection<SellingItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }
    public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

    protected override void InitViewParamsInternal()
    {
        // All order context comes from the "InputModel" view parameter; the receipt rows are kept
        // by reference and changed in place by later saves.
        var inputModel = ViewParams.Get<ScanItemsInputModel>("InputModel");
        _receiptItems = inputModel.Items;
        WarehouseId = inputModel.WarehouseId;
        EntityType = inputModel.EntityType;
        OrderId = inputModel.OrderId;
        OrderType = inputModel.OrderType;
        InventoryCountMode = inputModel.InventoryCountMode;
        EnableLocationValidation = inputModel.LocationRequired;
        DefaultLocation = inputModel.DefaultLocation;
        // Inventory count mode changes both the exception status and the action recorded for this
        // session.
        DefaultStatus = inputModel.InventoryCountMode ? ScanLogExceptionStatus.InventoryCount : ScanLogExceptionStatus.ItemNotFound;
        DefaultAction = inputModel.InventoryCountMode ? ScanLogActionType.InventoryCount : ScanLogActionType.ScanItem;
        RaisePropertyChanged(() => InventoryCountMode);
    }

    /// <summary>
    /// Order matters: settings and UseCases must be set before the field map runs, because the map
    /// functions read both.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        _settings = await _companySettingsProvider.Get();
        UseCases = _settings.VendorUseCartons;
        UsePallets = _settings.VendorUsePallets;
        DoNotRecalculateQtyAfterUnitPerCaseUpdated = _settings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
        // This must run after UseCases and the settings are loaded, because the map functions read
        // both.
        Fields = _fieldsMap[OrderType](_settings);
        RaisePropertyChanged(() => HasSerialNumberField);
        RaisePropertyChanged(() => HasLotNumberField);
        RaisePropertyChanged(() => HasExpirationDateField);

        // The dictionary is loaded for the received/picked entity type. The selector is built and
        // initialized even when no dictionary exists, but it is shown only for purchase orders.
        var customDictionary = await _customDictionaryService.LoadForEntityType(BusinessObjectType.ReceivedPicked);
        HasCustomDictionary = customDictionary != null && OrderType == BusinessObjectType.PurchaseOrder;
        var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<CustomDictionaryOrderSelectorViewModelViewModel>();
        viewModel.Model = new CustomDictionaryOrderValueModel { Dictionary = customDictionary };
        viewModel.ParentViewModel = this;
        await viewModel.Initialize();
        CustomDictionarySelectorViewModel = viewModel;
        // Every pick in the selector is copied into Model.CustomDictionary; DestroyInternal
        // removes this handler before it destroys the selector.
        CustomDictionarySelectorViewModel.Selected += CustomDictionarySelectorViewModelOnSelected;
        // Validates Location up front so that a required location shows its error before the first
        // scan.
        Validate(() => Location);

        RaiseCanExecuteChanged();
        return true;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        if (CustomDictionarySelectorViewModel != null)
        {
            CustomDictionarySelectorViewModel.Selected -= CustomDictionarySelectorViewModelOnSelected;
            CustomDictionarySelectorViewModel.Destroy();
            CustomDictionarySelectorViewModel = null;
        }
    }

    /// <summary>
    /// Builds a snapshot of the case and pallet figures, with the scanned quantity as Qty. Later
    /// edits to the Model do not change the returned object.
    /// </summary>
    private CartonCaseManagerModel GetCartonCaseManagerModel()
    {
        return new CartonCaseManagerModel()
        {
            QtyCasePack = Model.QtyCasePack,
            CasePack = Model.CasePack,
            CasePerPallet = Model.CasePerPallet,
            NumberOfPallets = Model.NumberOfPallets,
            Qty = ScannedQty,
            UnitOfMeasure = Model.UnitOfMeasure
        };
    }

    /// <summary>
    /// A picture needs something to belong to: either a known item or at least a search term for an
    /// unknown one.
    /// </summary>
    private bool CanUploadLogo()
    {
        return Model.ItemId != null || !string.IsNullOrEmpty(Model.SearchTerm);
    }

    private async Task UploadLogoAsync()
    {
        var selectedFile = await _fileStorageService.OpenFileSelector();
        if (selectedFile == null)
            return;

        OMS.Models.Shared.Storage.FileModel file;
        // The selected file stream is disposed when the upload finishes, whether or not the upload
        // returned anything.
        await using (selectedFile.File)
        {
            // Only the first uploaded file is used; an empty result leaves the current picture in
            // place.
            file = (await _fileStorageService.Upload(selectedFile)).FirstOrDefault();
        }

        if (file == null)
            return;

        // Goes through the ImageId setter, which also loads the stream for display.
        ImageId = file.Id;
    }

    private void UpdateTotal()
    {
        // Missing values count as zero. Example: scanned 10 and loose null gives a total of 10;
        // both null gives 0.
        TotalQty = (ScannedQty ?? 0) + (LooseQty ?? 0);
    }

    /// <summary>
    /// Runs validation on all four case and pallet figures and then notifies them, so bindings and
    /// error markers refresh together.
    /// </summary>
    private void RevalidateCases()
    {
        Validate(() => QtyCasePack);
        Validate(() => CasePack);
        Validate(() => CasePerPallet);
        Validate(() => NumberOfPallets);
        RaisePropertyChanged(() => QtyCasePack);
        RaisePropertyChanged(() => CasePack);
        RaisePropertyChanged(() => CasePerPallet);
        RaisePropertyChanged(() => NumberOfPallets);
    }

    private async Task SearchItem(string name)
    {
        // Validates the location before searching so that a scan without a required location shows
        // the error at once.
        Validate(() => Location);

        await SearchItemInternalAsync(name);
    }

    private async Task<bool> SearchItemInternalAsync(string name)
    {
        // Empty input returns false and leaves the Model and the mode unchanged.
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        // Takes every match, because the number of matches decides the branch below.
        var searchFilter = new SearchFilterModel { Search = name, Skip = 0, Take = int.MaxValue };

        var sellingItemFilter = new SellingItemFilter(searchFilter.Search, searchFilter.Skip, searchFilter.Take)
        {
            UomType = UnitOfMeasureBusinessObjectType.Assembly,
            IncludeAssemblyItems = true
        };
        var itemDto = await _itemService.Search(sellingItemFilter);

        // Exactly one match loads that item. Zero or several matches prefill an exception from the
        // last scan with this code: no match shows "not found", and two or more show "more than
        // one item".
        if (itemDto.Count == 1)
        {
            await SetItemAsync(itemDto.First());
        }
        else
        {
            var info = await _scanLogService.LoadLastInfoByUpc(OrderType, OrderId, null, name);
            // The earlier scan info is looked up with no item id, only by order and code, and it
            // seeds the dictionary value, picture and exception text.
            CustomDictionarySelectorViewModel.Value = info.CustomDictionary?.Value;
            ImageId = info.ImageId;
            ExceptionLog = info.Description;
            Model.CanEditCases = true;
            Model.CanEditPallets = true;
            // Resets to the caller's default location before LoadDefaultLocation may replace it
            // with the warehouse or pallet location.
            Location = DefaultLocation;
            Model.Name = null;
            
            RaisePropertyChanged(() => Model);
            RaisePropertyChanged(() => CanEditCases);
            RaisePropertyChanged(() => CanEditPallets);
            SearchTerm = name;

            EnableExceptionMode(itemDto.Count == 0);
            await LoadDefaultLocation(null); 
        }
        
        // The search box is cleared after every non-empty search, whatever the outcome.
        Search = null;
        
        RaiseCanExecuteChanged();
        return true;
    }

    private async Task OpenBarcodeLookupAsync()
    {
        Validate(() => Location);

        // Outside exception mode the camera is read first. In exception mode the existing Search
        // text is searched again with no camera step.
        if (EnableSearch)
        {
            var barcodeStream = await _barcodeManager.ReadFromCamera();
            // A cancelled camera read returns before any search runs.
            if (barcodeStream == null)
                return;

            // The captured barcode is uploaded first, because the lookup works on the stored file
            // id and not on the bytes.
            var streamModel = await _fileStorageService.InsertStreamInBlobStorage(new FileSteamItemModel
            {
                Bytes = barcodeStream.ToArray()
            });

            var barcodeLookup = await _barcodeManager.Lookup(new BarcodeLookupModel
                {
                    InputId = streamModel.Id, LookupType = BarcodeScanType.Products
                }
            ) as ProductItemResult;

            // A lookup that is not a product result is reported as an exception carrying the
            // localized "barcode not detected" text.
            if (barcodeLookup == null)
                throw new Exception(OMS.Resources.Dictionary.BarcodeWasNotDetected);

            // The UPC is preferred; the raw decoded text is used only when no UPC came back.
            Search = string.IsNullOrEmpty(barcodeLookup.Upc) ? barcodeLookup.InputText : barcodeLookup.Upc;
        }

        await SearchItemInternalAsync(Search);
    }

    private async Task EnterAsync()
    {
        // A second Enter while the first is still awaiting its save returns here without doing
        // anything.
        if (!_commandExecutionManager.CheckCommandCanExecute(_saveTag))
        {
            return;
        }
        
        _commandExecutionManager.SetCommandRunning(_saveTag);
        
        // The same key saves differently by mode: exception rows are logged, and normal rows are
        // validated and saved.
        if (IsExceptionMode)
        {
            await LogAndContinueAsync();
        }
        else
        {
            await SaveAndContinueAsync();
        }
        
        _commandExecutionManager.SetCommandFinished(_saveTag);
    }

    private async Task<bool> LoadDefaultLocation(long? itemId)
    {
        // Without a pallet, the warehouse default location is used, narrowed to the item when an
        // id is given. With a pallet, the pallet's own location wins. Without a warehouse,
        // Location is left as it is.
        if (WarehouseId != null && SelectedPallet == null)
        {
            var itemIds = itemId == null ? null : new List<long>
            {
                itemId.Value
            };
            
            // Takes the first default returned; when none is returned, Location becomes null.
            var defaultLocation = (await _inventoryLocationService.LoadDefaultByWarehouse(WarehouseId.Value, itemIds, InventoryLocationsUsingType.ScanLogHistory))
                ?.FirstOrDefault();
            Location = defaultLocation;
            
            return true;
        }
        
        
        if (WarehouseId != null && SelectedPallet != null)
        {
            var location = await _inventoryLocationService.LoadById(SelectedPallet.InventoryLocationId);
            Location = location;
        }

        return true;
    }

    /// <summary>
    /// Enter follows the current mode, so the key is disabled whenever the matching save would be.
    /// </summary>
    public bool CanEnter()
    {
        if (IsExceptionMode)
        {
            return CanLogException();
        }

        return CanSaveAndContinue();
    }

    private async Task SetInventoryLocation(long inventoryLocationId)
    {
        var location = await _inventoryLocationService.LoadById(inventoryLocationId);
        Location = location;
    }

    /// <summary>
    /// Lists only open pallets in this warehouse and, while LockLocation is set, only those at the
    /// current location. Skip 0 replaces the list and any other Skip appends the next page. The
    /// return value tells whether this page had rows.
    /// </summary>
    private async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
    {
        var newPallets = await _palletService.Search(new PalletFilter
        {
            Name = filter.Search,
            Status = PalletStatus.Open,
            WarehouseId = WarehouseId,
            Skip = filter.Skip,
            Take = filter.Take,
            InventoryLocationId = LockLocation ? Location?.Id : null
        });

        if (filter.Skip == 0)
            Pallets = new ObservableRangeCollection<PalletListDto>(newPallets);
        else
            Pallets.AddRange(newPallets);

        return newPallets.Any();
    }
    
    /// <summary>
    /// Same paging as SearchPalletsAsync but with no location filter, since the target pallet may
    /// be anywhere in the warehouse.
    /// </summary>
    private async Task<bool> SearchPalletsToAsync(SearchFilterModel filter)
    {
        var newPallets = await _palletService.Search(new PalletFilter
        {
            Name = filter.Search,
            Status = PalletStatus.Open,
            WarehouseId = WarehouseId,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
            PalletsTo = new ObservableRangeCollection<PalletListDto>(newPallets);
        else
            PalletsTo.AddRange(newPallets);

        return newPallets.Any();
    }

    /// <summary>
    /// Unlike the scan search, this suggestion search also returns item groups. It pages the same
    /// way: Skip 0 replaces Items and any other Skip appends.
    /// </summary>
    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        var searchResult = await _itemService.Search(
            new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
            {
                UomType = UnitOfMeasureBusinessObjectType.Assembly, IncludeGroups = true,
                IncludeAssemblyItems = true
            }
        );

        if (filter.Skip == 0)
            Items = new ObservableRangeCollection<SellingItemModel>(searchResult);
        else
            Items.AddRange(searchResult);

        return searchResult.Any();
    }

    private UnitOfMeasureBusinessObjectType? GetUnitOfMeasureBusinessObjectType()
    {
        // Purchase orders and transfers use assembly units, pick and sale orders use standard
        // units, and every other order type gets null.
        if (OrderType is BusinessObjectType.PurchaseOrder or BusinessObjectType.InventoryTransfer)
        {
            return UnitOfMeasureBusinessObjectType.Assembly;
        }

        if (OrderType is BusinessObjectType.PickOrder or BusinessObjectType.SaleOrder)
        {
            return UnitOfMeasureBusinessObjectType.Standard;
        }

        return null;
    }

    /// <summary>
    /// The item a camera lookup found: its selling item (in the scan's units) is set as if it had
    /// been searched for; a lookup without an item sets none.
    /// </summary>
    private async Task SetItemAsync(ProductItemResult productItemResult)
    {
        SellingItemModel item = null;
        // A lookup without an item id passes null on, and SetItemAsync then only keeps the search
        // text.
        if (productItemResult?.ItemId != null)
        {
            item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { productItemResult.ItemId.Value },
                UomType = UnitOfMeasureBusinessObjectType.Assembly
            });
        }

        await SetItemAsync(item);
    }

    private async Task SetItemAsync(SellingItemModel item)
    {
        // With no item, the typed query becomes the search term unless a term is already set, so
        // an unknown code is not lost.
        if (item is null)
        {
            if (string.IsNullOrEmpty(SearchTerm))
            {
                SearchTerm = SearchQuery;
            }

            return;
        }

        ScanItemModel receiveItem = null;
        string scanCode = null;
        OMS.Shared.Common.Helpers.ItemSearchHelper.CheckScanValue(Search, out scanCode);
        // The item's original SKU wins over the scanned code; the exception branch below also
        // falls back to the item name.
        SearchTerm = item.OriginalSKU ?? scanCode;
        var entity = item;
        // Extra item data (carton rules, tracking and lot flags) is loaded for this warehouse, in
        // the units that fit the order type.
        entity.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(
            new LoadSellingItemsAdditionalInfoModel() { Ids = [entity.Id ?? 0], 
                UomType = GetUnitOfMeasureBusinessObjectType(),
                WarehouseId = WarehouseId
            }
        );

        if (!InventoryCountMode)
        {
            // Outside inventory count mode, the item must already be on the order; the first
            // receipt row for this item id is used.
            receiveItem = _receiptItems.FirstOrDefault(x => x.ItemId == item.Id);

            // The item is real but not on the order. The Model is filled directly and the screen
            // enters exception mode with the not-found flag, which LogAndContinueAsync stores as
            // ItemNotFound.
            if (receiveItem is null)
            {
                ItemNotFoundValidationVisible = true;
                SearchTerm = item.OriginalSKU ?? scanCode ?? item.Name;
                Model.ItemId = item.Id;
                Model.Name = item.Name;
                Model.CanEditCases = true;
                Model.CanEditPallets = true;

                if (OrderType == BusinessObjectType.PurchaseOrder)
                {
                    // Purchase orders prefill units per case and cases per pallet from the item's
                    // default purchase carton rule, when it has one.
                    Model.QtyCasePack = item.AdditionalInfo.DefaultPurchaseCartonCBMRule?.UnitsPerCase;
                    Model.CasePerPallet = item.AdditionalInfo.DefaultPurchaseCartonCBMRule?.CartonPerPallet;
                }

                // An earlier scan of this item and code supplies the text and picture; the item's
                // own description and image are the fallback.
                var info = await _scanLogService.LoadLastInfoByUpc(OrderType, OrderId, item.Id, SearchTerm);

                CustomDictionarySelectorViewModel.Value = info.CustomDictionary?.Value;
                ExceptionLog = info.Description ?? item.Description;
                SecondaryLog = info.SecondaryDescription ?? item.SecondaryDescription;
                ImageId = info.ImageId ?? item.ImageId;
                RaisePropertyChanged(() => Model);
                RaisePropertyChanged(() => CanEditCases);
                RaisePropertyChanged(() => CanEditPallets);
                RaisePropertyChanged(() => QtyCasePack);
                RaisePropertyChanged(() => CasePack);
                RaisePropertyChanged(() => CasePerPallet);

                EnableExceptionMode();
                await LoadDefaultLocation(item.Id);
                return;
            }
            else
            {
                if (EntityType == BusinessObjectType.InventoryWarehouse)
                {
                    // For inventory-warehouse rows that already hold a quantity, the location is
                    // taken from the row and locked so the scan stays at that location.
                    var scannedQty = receiveItem.ScannedQty;
                    if (scannedQty > 0)
                    {
                        Location = receiveItem.Location;
                        LockLocation = true;
                    }
                }
            }
        }
        else
        {
            // Inventory counts accept any item. A fresh row is built with the default transfer
            // carton rule's units per case, and cases stay editable.
            var transferUnitsPerCase = item.AdditionalInfo.TransferCartonCBMRules
                ?.FirstOrDefault(x => x.IsDefault)?.UnitsPerCase;
            receiveItem = new ScanItemModel
            {
                ItemId = item.Id,
                Name = item.Name,
                SearchTerm = scanCode ?? item.OriginalSKU ?? item.Name,
                Description = item.Description,
                BusinessObjectType = OrderType,
                EntityType = EntityType,
                Location = DefaultLocation,
                UnitOfMeasure = item.UnitOfMeasure,
                QtyCasePack = transferUnitsPerCase,
                CanEditCases = true
            };

            RaisePropertyChanged(() => Model);
        }

        ItemNotFoundValidationVisible = false;
        CurrentShipOrders = receiveItem.ShipOrders;
        RaiseCanExecuteChanged();

        // Each scan starts from a copy with ScannedQty null, so the row in _receiptItems is not
        // edited by typing. Cases stay editable unless both units per case and case count are
        // known. Example: QtyCasePack 12 with CasePack null leaves them editable.
        var model = new ScanItemModel
        {
            Name = receiveItem.Name,
            Description = receiveItem.Description,
            SearchTerm = receiveItem.SearchTerm ?? scanCode,
            BusinessObjectType = receiveItem.BusinessObjectType,
            ItemId = receiveItem.ItemId,
            OrderQty = receiveItem.OrderQty,
            ScannedQty = null,
            EntityId = receiveItem.EntityId,
            EntityType = receiveItem.EntityType,
            Location =  receiveItem.Location,
            UnitOfMeasure = receiveItem.UnitOfMeasure,
            QtyCasePack = receiveItem.QtyCasePack,
            CanEditCases = receiveItem.QtyCasePack == null || receiveItem.CasePack == null,
            CanEditPallets = receiveItem.NumberOfPallets == null || receiveItem.CasePerPallet == null,
            CasePerPallet = receiveItem.CasePerPallet,
            NumberOfPallets = receiveItem.NumberOfPallets
        };

        OrderQty = model.OrderQty;
        Model = model;

        // Location reads Model.Location, so this checks the location copied from the row and fills
        // in a default only when the row had none.
        if (Location == null)
        {
             await LoadDefaultLocation(receiveItem.ItemId);
        }
        
        // Uses the SearchTerm set above, so the earlier-scan info matches both this item and this
        // code.
        var lastScanInfo = await _scanLogService.LoadLastInfoByUpc(OrderType, OrderId, item.Id, SearchTerm);

        CustomDictionarySelectorViewModel.Value = lastScanInfo.CustomDictionary?.Value;
        ExceptionLog = lastScanInfo.Description ?? receiveItem.Description;
        ImageId = lastScanInfo.ImageId ?? item.ImageId;
        Model.OrderType = OrderType;
        Model.OrderId = OrderId;
        // Writes the backing field rather than the property, so the setter's SetItemAsync call
        // does not run again; the lines below read the item through SelectedItem.
        _selectedItem = item;

        Trackable = SelectedItem.AdditionalInfo.Trackable;
        // Lot and expiration inputs become required only for pick orders, and only when the item
        // and the company settings call for them.
        LotNumberedItem = SelectedItem.AdditionalInfo.GetLotNumberedItem(_settings) && IsPickOrder;
        LotNumberedExpirationDateItem = SelectedItem.AdditionalInfo.GetLotNumberedExpirationDateItem(_settings) && IsPickOrder;

        // Clears the suggestion box. Null has no Id, so the setter loads nothing.
        SelectedItem = null;
        SearchQuery = string.Empty;
        // Both focus models are dropped before focus moves, so the search and autocomplete fields
        // do not grab focus back.
        _searchFieldFocusModel = null;
        _autoCompleteFieldFocusModel = null;
        SetFocusOnScanned();

        RaisePropertyChanged(() => SearchFieldFocusModel);
        RaisePropertyChanged(() => AutoCompleteFieldFocusModel);
        RaisePropertyChanged(() => CanEditCases);
        RaisePropertyChanged(() => CanEditPallets);
        RaisePropertyChanged(() => OrderQty);
    }

    private void SetFocusOnScanned()
    {
        // Transfers put the cursor in the loose-quantity field, which their field list holds;
        // every other order type focuses the scanned quantity.
        if (OrderType == BusinessObjectType.InventoryTransfer)
        {
            LooseQtyFieldFocusModel = new SetFocusModel { Focus = true };
        }
        else
        {
            ScannedQtyFieldFocusModel = new SetFocusModel { Focus = true };
        }
    }

    private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
    {
        // Suggests locations for the current item and unit in this warehouse, paged the same way
        // as the other searches: Skip 0 replaces and any other Skip appends.
        var searchResult = await _inventoryLocationsManager.SearchForReceive(filter, Model.ItemId, Model.UnitOfMeasure?.Id, WarehouseId);

        if (filter.Skip == 0)
            Locations = new ObservableRangeCollection<InventoryLocationDto>(searchResult);
        else
            Locations.AddRange(searchResult); 

        return searchResult.Any();
    }

    private async Task OpenCameraAsync()
    {
        var barcodeScanType = BarcodeScanType.Products;

        var barcodeStream = await _barcodeManager.ReadFromCamera();
        if (barcodeStream == null)
            return;

        var streamModel = await _fileStorageService.InsertStreamInBlobStorage(new FileSteamItemModel
        {
            Bytes = barcodeStream.ToArray()
        });

        var barcodeLookup = await _barcodeManager.Lookup(new BarcodeLookupModel
        {
            InputId = streamModel.Id,
            LookupType = barcodeScanType
        });

        // The item id is cleared before the result is read, so a non-product result leaves no item
        // on the Model.
        Model.ItemId = null;

        // A product result sets the order line, item, quantity and location, loads the item as if
        // it had been searched for, and saves at once without a separate Enter.
        if (barcodeLookup is ProductItemResult productItemResult)
        {
            Model.PoDetailId = productItemResult.PoDetailId;
            Model.ItemId = productItemResult.ItemId;
            ScannedQty = productItemResult.UnitQty;

            if (productItemResult?.InventoryLocation?.Id != null)
            {
                await SetInventoryLocation(productItemResult.InventoryLocation.Id);
            }

            await SetItemAsync(productItemResult);
            await SaveAndContinueAsync();
        }
    }

    private void ClearFilter()
    {
        // Clears the selection, the typed query and both search warnings; it does not touch the
        // Model.
        SelectedItem = null;
        SearchQuery = string.Empty;
        ItemNotFoundValidationVisible = false;
        ItemFoundMoreThanOneItemValidationVisible = false;
    }

    private async Task<bool> SaveExceptionAsync(BaseChildControl window)
    {
        // Each row, one per serial number when any exist, is stored as an exception before the
        // dialog's normal Save runs.
        foreach (var model in GetModels(Model, _serialNumbers))
            await _scanLogService.SaveException(model, OrderId, OrderType);
        // The form is reset only when Save reports success; the method returns true either way.
        if (await Save(window))
        {
            await ResetAsync();

            RaiseCanExecuteChanged();
        }

        return true;
    }

    private async Task LogAndContinueAsync()
    {
        // Built once so that the status set below and the rows merged into the receipt list are
        // the same objects.
        var models = GetModels(Model, _serialNumbers);

        // ItemNotFoundValidationVisible decides between "not found" and "not on order" for every row
        // logged in this call.
        models.ToList().ForEach(x => x.Status = ItemNotFoundValidationVisible ? ScanLogExceptionStatus.ItemNotFound : ScanLogExceptionStatus.ItemNotOnOrder);
        // Exception rows are stored as exceptions, with their type, exception and secondary logs.
        foreach (var model in models)
            await _scanLogService.SaveException(model, OrderId, OrderType);
        
        // Transfers keep no running receipt list; for other order types the scan is merged into
        // the matching unsaved row (Id 0) of this item and order.
        if (OrderType != BusinessObjectType.InventoryTransfer)
        {
            if (_receiptItems != null)
            {
                var lastScanLogModel =
                _receiptItems.LastOrDefault(p => p.ItemId == Model.ItemId && p.BusinessObjectType == OrderType &&
                p.EntityId == OrderId && p.Id == 0 && p.EntityType != BusinessObjectType.InventoryWarehouse);
                if (lastScanLogModel != null)
                {
                    // Adds to the quantity already held. Example: 5 plus 3 gives 8. If either side
                    // is null, the lifted decimal addition gives null.
                    lastScanLogModel.ScannedQty += ScannedQty;
                }
                else
                {
                    models.ToList().ForEach(_receiptItems.Add);
                }
            }
        }

        await ResetAsync();
    }

    private async Task SaveAndContinueAsync()
    {
        var models = GetModels(Model, _serialNumbers);

        // Inventory-warehouse scans send the on-screen quantity on the first row and revalidate it
        // before the general check.
        if (this.EntityType == BusinessObjectType.InventoryWarehouse)
        {
            models[0].ScannedQty = this.ScannedQty;
            Validate(() => ScannedQty);            
        }
        
        // Rows are saved only when validation does not fail.
        if (Validate() != ValidationResult.Fail)
        {
            // Normal scans carry no exception status.
            models.ToList().ForEach(model => model.Status = ScanLogExceptionStatus.None);
            var ids = await _scanLogService.Save(models);
            // The ids returned by the save are logged as a ScanItem action against this order.
            await _scanLogService.Log(ids, ScanLogActionType.ScanItem, OrderType, OrderId);
            if (this.EntityType != BusinessObjectType.InventoryWarehouse)
            {
                // A row merges only when item, location, description and order all match; any
                // difference adds new rows instead.
                var lastScanLogModel = _receiptItems.LastOrDefault(p => p.ItemId == Model.ItemId && p.Location?.Id == Model.Location?.Id && p.Description == Model.Description && p.OrderType == Model.OrderType && p.BusinessObjectType == OrderType && p.EntityId == OrderId && p.EntityType != BusinessObjectType.InventoryWarehouse);

                if (lastScanLogModel != null)
                {
                    lastScanLogModel.ScannedQty += Model.ScannedQty;
                }
                else
                {
                    models.ToList().ForEach(_receiptItems.Add);
                }
            }
            else
            {
                // Inventory-warehouse rows are matched by serial number, so a scan without a
                // serial merges with the first row that also has none.
                ScanItemModel itemModel = _receiptItems.FirstOrDefault(p => p.SerialNumber == Model.SerialNumber);

                if (itemModel != null)
                {
                    itemModel.ScannedQty += Model.ScannedQty;
                }
                else
                {
                    models.ToList().ForEach(_receiptItems.Add);
                }
            }    
        }
        
        await ResetAsync();
    }

    private IList<ScanItemModel> GetModels(ScanItemModel model, IList<string> serialNumbers)
    {
        // Every save path builds its rows here, so the picked pallets go with each of them.
        model.PalletId = SelectedPallet?.Id;
        // The target pallet is copied as well; both stay null when no pallet is chosen.
        model.PalletToId = SelectedPalletTo?.Id;
        var list = new List<ScanItemModel>();

        // With serial numbers, each becomes its own clone of the Model with quantity 1. Example:
        // three serials give three rows of 1, whatever ScannedQty says.
        if (serialNumbers.Count > 0)
        {
            foreach (var serialNumber in serialNumbers)
            {
                var scanItemModel = model.DeepClone();
                scanItemModel.ScannedQty = 1.0m;
                scanItemModel.SerialNumber = serialNumber;

                list.Add(scanItemModel);
            }

            return list;
        }

        // Without serials there is one clone, so saved rows never share the Model object that the
        // next scan edits.
        return new List<ScanItemModel> { model.DeepClone() };
    }

    private async Task ResetAsync()
    {
        TotalQty = decimal.Zero;
        
        // A new Model drops the item, quantities, cases and location in one step; the properties
        // read from it follow after notification.
        Model = new ScanItemModel();
        ImageId = null;
        
        OrderQty = null;
        Trackable = false;
        LotNumberedItem = false;
        LotNumberedExpirationDateItem = false;        
        // Replaced rather than cleared, so a list handed to the serial-number dialog earlier is
        // not emptied.
        _serialNumbers = new List<string>();
        ClearFilter();
        if (CustomDictionarySelectorViewModel != null)
            CustomDictionarySelectorViewModel.Value = null;
        // The backing fields are cleared directly; the notifications below tell the view about the
        // focus models, and SearchFieldFocusModel moves focus back to the search box.
        _lockLocation = false;
        _qtyCasePackFieldFocusModel = null;
        _autoCompleteFieldFocusModel = null;
        _scannedQtyFieldFocusModel = null;
        _looseQtyFieldFocusModel = null;
        SearchFieldFocusModel = new SetFocusModel { Focus = true };

        RaisePropertyChanged(() => QtyCasePackFieldFocusModel);
        RaisePropertyChanged(() => AutoCompleteFieldFocusModel);
        RaisePropertyChanged(() => ScannedQtyFieldFocusModel);
        // The fresh Model has no location, so the warehouse default (or the selected pallet's
        // location) is loaded for the next scan.
        await LoadDefaultLocation(null);
    }

    private void EnableExceptionMode(bool notFoundError = true)
    {
        Model.CanEditPallets = true;
        Model.CanEditCases = true;
        RaisePropertyChanged(() => CanEditCases);
        RaisePropertyChanged(() => CanEditPallets);
        SetFocusOnScanned();
        // true shows the "item not found" warning; false shows "found more than one item". Exactly
        // one of the two warnings is visible.
        ItemNotFoundValidationVisible = notFoundError;
        ItemFoundMoreThanOneItemValidationVisible = !notFoundError;
        IsExceptionMode = true;
    }

    private bool CanSaveAndContinue()
    {
        return CanSave(null);
    }

    private bool CanLogException()
    {
        // Purchase orders also need a custom dictionary selector with no validation errors before
        // an exception can be logged.
        return CanSave(null) && (OrderType != BusinessObjectType.PurchaseOrder || (CustomDictionarySelectorViewModel != null && !CustomDictionarySelectorViewModel.HasErrors));
    }

    protected override void Cancel(BaseChildControl window)
    {
        // In exception mode Cancel only leaves the mode and resets the form, and the dialog stays
        // open; otherwise the dialog closes as usual.
        if (IsExceptionMode)
        {
            IsExceptionMode = false;
            ResetAsync().Forget();
            this.RaiseCanExecuteChanged();
        }
        else
        {
            base.Cancel(window);
        }
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // Saves the form layout settings before the records are written.
        _formBuilderSettingsManager.SaveSettings();

        var models = GetModels(Model, _serialNumbers);

        // Serial numbers are created or assigned for the rows from GetModels. Ids are paired with
        // rows by position, so the first id goes to the first row.
        var serialNumberIds =
            await _itemService.CreateOrAssignSerialNumbers(models);
        if (serialNumberIds.Count > 0)
        {
            int i = 0;
            foreach (var model in models)
            {
                model.SerialNumberId = serialNumberIds[i++];
            }
        }
        
        return await base.Save(window);
    }

    private void CustomDictionarySelectorViewModelOnSelected(object sender, CustomDictionaryOrderValueModel e)
    {
        // Keeps the chosen dictionary value on the Model so that it is saved with the scan.
        Model.CustomDictionary = e;
    }

    private bool CanPrintLabel(BaseChildControl window)
    {
        // Same rule as uploading a picture: a label needs a known item or at least a search term.
        return Model.ItemId != null || !string.IsNullOrEmpty(Model.SearchTerm);
    }

    private async Task<bool> PrintLabelAsync(BaseChildControl window)
    {
        // One label per case, rounded up. Example: CasePack 2.3 gives 3 labels; no case count
        // gives 0.
        var quantity = (int)Math.Ceiling(Model.CasePack ?? 0);
        var scanLogModel = new ScanLogLabelReportRequestModel
        {
            SearchTerm = Model.SearchTerm,
            ItemName = Model.Name,
            Description = IsExceptionMode ? ExceptionLog : Model.Description,
            TotalQty = Model.QtyCasePack ?? 0,
            UnitOfMeasureAbbreviation = Model.UnitOfMeasure?.Abbreviation,
            LabelsCount = quantity
        };
        await _scanLogPrintService.PrintLabel(window, scanLogModel);
        return true;
    }

    private async Task GeneratePallet()
    {
        // Sale and pick orders may get a pallet only when the scanned item has ship orders;
        // otherwise an error is shown and nothing else runs.
        if ((CurrentShipOrders == null || CurrentShipOrders.Count == 0) && 
            (OrderType == BusinessObjectType.SaleOrder || OrderType == BusinessObjectType.PickOrder)) // Prohibit pallets that don't have ship orders. 
        {
            _messageDialog.Show(OMS.Resources.Dictionary.PleaseSelectItem, MessageType.Error);
            return;
        }
        
        if (WarehouseId != null)
        {
            var warehouse = await _warehouseService.Get(WarehouseId.Value);
            // The pallet dialog reads the warehouse and other inputs from the shared ViewParams,
            // so they are set before the dialog opens.
            ViewParams["Warehouse"] = warehouse;
        }

        List<long> shipOrderIds;
        IList<ShipOrderModel> shipOrders;
        if (CurrentShipOrders?.Count > 0)
        {
            shipOrderIds = CurrentShipOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            shipOrders = await _shipOrderService.List(shipOrderIds);
            var firstCustomerId = shipOrders.FirstOrDefault()?.CustomerId;

            // All listed ship orders must belong to one customer; a mix stops with an error before
            // the dialog opens.
            if (shipOrders.Any(x => x.CustomerId != firstCustomerId))
            {
                _messageDialog.Show(OMS.Resources.Dictionary.CannotAddPalletToDifferentCustomers, MessageType.Error);
                return;
            }

            ViewParams["ShipOrderNumbers"] = CurrentShipOrders;
        }
       
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = true;
        // The dialog returns the created pallet in its output; a cancel leaves the selection
        // unchanged.
        var output = _navigationExplorer.ShowGeneratePalletDialog();
        var result = output.OutputResult;

        if (result is PalletDto createdPallet)
        {
            // Reloads the list with a search by the new pallet's name so that it can be selected.
            // If it is not in that single result, SelectedPallet becomes null.
            await SearchPalletsAsync(new SearchFilterModel
            {
                Search = createdPallet.Name,
                Skip = 0,
                Take = 1
            });
            SelectedPallet =
                Pallets.FirstOrDefault(x => x.Id == createdPallet.Id);
        }
    }

    private async Task GeneratePalletTo()
    {
        // Same creation flow as GeneratePallet but with no ship-order or customer checks, and the
        // result goes to the target pallet list.
        if (WarehouseId != null)
        {
            var warehouse = await _warehouseService.Get(WarehouseId.Value);
            ViewParams["Warehouse"] = warehouse;
        }
       
        ViewParams["Id"] = null;
        ViewParams["InputParameter"] = true;
        var output = _navigationExplorer.ShowGeneratePalletDialog();
        var result = output.OutputResult;

        if (result is PalletDto createdPallet)
        {
            await SearchPalletsToAsync(new SearchFilterModel
            {
                Search = createdPallet.Name,
                Skip = 0,
                Take = 1
            });
            SelectedPalletTo =
                PalletsTo.FirstOrDefault(x => x.Id == createdPallet.Id);
        }
    }

    private bool CanGeneratePallet()
    {
        return CurrentShipOrders?.Count > 0;
    }

    private void CreateSerialNumbers()
    {
        // The dialog gets the scanned quantity as an int: null becomes 0 and fractions round to
        // the nearest even number, so 2.5 gives 2.
        ViewParams["Qty"] = Convert.ToInt32(ScannedQty);
        ViewParams["IsView"] = false;
        ViewParams["InputModel"] = _serialNumbers;
        var result = _navigationExplorer.ShowBulkCreateSerialNumbers();
        if (result.HasOutputResult<IList<string>>())
        {
            // An accepted result replaces the serial list, and the scanned quantity becomes its
            // count so that rows and quantity agree.
            _serialNumbers = result.GetOutputResult<IList<string>>();
            ScannedQty = _serialNumbers.Count;
        }
        
        // Raised even when the dialog is cancelled, so the serial-number indicator always reflects
        // the current list.
        RaisePropertyChanged(() => IsSerialNumberFilled);
    }
}
