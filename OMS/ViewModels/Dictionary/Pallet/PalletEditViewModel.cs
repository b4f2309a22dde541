/*
 * Backs the edit form for one freight handling unit (a pallet by default). It either loads an
 * existing unit by id or prepares a new one from values handed in by the opener. It keeps a
 * server-side name-uniqueness flag current as the name or type changes. On save it stores the
 * unit, assigns it to ship orders and broadcasts it. InitViewParamsInternal must run before
 * InitializeInternal, because the latter applies the handed ship orders, type and warehouse. Paged
 * search commands fill the warehouse, location and package pickers, and other commands generate a
 * number, print a label, or hand off to bulk creation.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Packaging;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;
using OMS.Shared.Common.Managers.OutboundHandlingUnit;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SMessenger = OMS.Utils.Helpers.Messenger.Messenger;
using SViewParams = MireDex.Client.Utils.ViewParams;
using SNavigationManager = OMS.ViewModels.Core.Navigation.NavigationManager;
using SNavigationExplorer = OMS.Navigation.NavigationExplorer;
using SLabelPrintProvider = OMS.Core.Providers.LabelPrintProvider;
using SPalletService = OMS.Remote.Services.Dictionaries.PalletService;
using SWarehouseService = OMS.Remote.Services.Dictionaries.WarehouseService;
using SInventoryLocationService = OMS.Remote.Services.InventoryLocationService;
using SShipOrderService = OMS.Remote.Services.Orders.ShipOrder.ShipOrderService;
using SItemService = OMS.Remote.Services.Item.ItemService;
using SCompanySettingsProvider = OMS.Core.Providers.CompanySettingsProvider;
using SDictionary = OMS.Shared.Common.Resources.Dictionary;
using SSetFocusModel = OMS.View.Core.Models.SetFocusModel;
using SCloseParameter = OMS.View.Core.Models.CloseParameter;

namespace OMS.ViewModels.Dictionary.Pallet;

public partial class PalletEditViewModel: EditViewModel<PalletDto>
{
    /// <summary>
    /// View-parameter key for the outbound-handling-unit flag. It is read once during parameter
    /// setup and set again around the bulk-create dialog.
    /// </summary>
    public const string OutboundHandlingUnitContextKey = "IsOutboundHandlingUnitContext";

    private readonly SPalletService _palletService;

    private readonly SWarehouseService _warehouseService;

    private readonly SInventoryLocationService _inventoryLocationService;

    private readonly SLabelPrintProvider _labelPrintProvider;

    private readonly SShipOrderService _shipOrderService;

    private readonly SNavigationExplorer _navigationExplorer;

    private readonly SItemService _itemService;

    private readonly SCompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Exposed as IsNameUnique for the ServerUniqueRule on Name. It is true when the name or type
    /// is empty, and otherwise holds the server's last answer.
    /// </summary>
    private bool _isNameUnique;

    private ObservableRangeCollection<WarehouseDto> _warehouses;

    private ObservableRangeCollection<InventoryLocationListDto> _locations;

    private FreightPackingType? _type;
    private long? _warehouseId;

    private bool _isOutboundHandlingUnitContext;

    /// <summary>
    /// Ship orders handed by the opener. Their names become ShipOrderNumbers and their ids feed
    /// number generation. It starts empty, so both work when nothing is handed.
    /// </summary>
    private IList<NameDto> _shipOrders = new List<NameDto>();

    /// <summary>
    /// Pallet terms that supply the number subtype for generation and the title of the bulk-create
    /// dialog.
    /// </summary>
    private OutboundHandlingUnitTerms _terms = OutboundHandlingUnitTerms.For(OutboundHandlingUnitType.Pallet);

    public PalletEditViewModel(IValidationManager validationManager, SViewParams viewParams, SNavigationManager navigationManager, SMessenger messenger, SPalletService palletService, SWarehouseService warehouseService, SInventoryLocationService inventoryLocationService, SLabelPrintProvider labelPrintProvider, SShipOrderService shipOrderService, SNavigationExplorer navigationExplorer, SItemService itemService, SCompanySettingsProvider companySettingsProvider): base(validationManager, viewParams, navigationManager, messenger)
    {
        _palletService = palletService;
        _warehouseService = warehouseService;
        _inventoryLocationService = inventoryLocationService;
        _labelPrintProvider = labelPrintProvider;
        _shipOrderService = shipOrderService;
        _navigationExplorer = navigationExplorer;
        _itemService = itemService;
        _companySettingsProvider = companySettingsProvider;
        if (_shipOrders == null)
        {
            _shipOrders = new List<NameDto>();
        }
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>((() => SearchWarehouseByNameCommand), SearchWarehousesAsync);

    public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>((() => SearchLocationsCommand), SearchLocationsAsync);

    /// <summary>
    /// Generating a number is enabled only once a type is chosen. SetType calls
    /// RaiseCanExecuteChanged so the button follows the choice.
    /// </summary>
    public SimpleAsyncDelegateCommand GenerateNumberCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>((() => GenerateNumberCommand), GenerateNumberAsync, () => Type.HasValue);

    public SimpleAsyncDelegateCommand PrintLabelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>((() => PrintLabelCommand), PrintLabelAsync);

    public DelegateCommand OpenBulkCreatePalletCommand => GetCommand<DelegateCommand, BaseChildControl>((() => OpenBulkCreatePalletCommand), OpenBulkCreatePallet);

    public AsyncDelegateCommand<SearchFilterModel> SearchPackagesByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>((() => SearchPackagesByNameCommand), SearchPackagesByName);

    public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;

    public SSetFocusModel NameFocusModel { get; private set; }

    [RequiredRule(Order = 0)]
    public WarehouseDto Warehouse
    {
        get => base.Model.Warehouse;
        set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
    }

    public bool IsGenerateFromShipOrder { get; private set; }

    /// <summary>
    /// Both labels come from the pallet terms, independently of _terms.
    /// </summary>
    public string UnitSingular { get; private set; } = OutboundHandlingUnitTerms.For(OutboundHandlingUnitType.Pallet).Singular;

    public string CreateMultipleUnitsLabel { get; private set; } = string.Format(SDictionary.OutboundHandlingUnitCreateMultipleFormat, OutboundHandlingUnitTerms.For(OutboundHandlingUnitType.Pallet).Plural);

    public bool EditOnlyName { get; private set; }

    public ObservableRangeCollection<InventoryLocationListDto> Locations => _locations;

    public PalletStatus Status => base.Model.Status;

    [RequiredRule(Order = 0)]
    public InventoryLocationListDto InventoryLocation
    {
        get => base.Model.InventoryLocation;
        set => SetProperty(() => InventoryLocation, () => Model.InventoryLocation, Model, value);
    }

    public string ShipOrderNumbers { get; private set; }

    public int Copies { get; private set; }

    public bool IsNameUnique => _isNameUnique;

    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = "IsNameUnique", ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, null, Order = 2)]
    public string Name
    {
        get => base.Model.Name;
        // Like Type, the setter cannot await, so SetName runs fire-and-forget.
        set => SetName(value).Forget();
    }

    [RequiredRule(Order = 0)]
    public FreightPackingType? Type
    {
        get => base.Model.Type;
        set => SetType(value).Forget();
    }

    public bool TypeDisabled { get; set; }

    public ObservableRangeCollection<PackageItemDto> Packages { get; private set; }

    public PackageItemDto Package => base.Model.Package;

    protected override void InitViewParamsInternal()
    {
        // A null Id means a new unit is being created.
        Id = ViewParams.Get<long?>("Id");
        if (ViewParams.HasValue<IList<NameDto>>("ShipOrderNumbers"))
        {
            // ShipOrderNumbers, AdditionalData and Warehouse are removed once read. EditOnlyName
            // and the context flag are left in place.
            _shipOrders = ViewParams.Get<IList<NameDto>>("ShipOrderNumbers");
            ViewParams.RemoveParams("ShipOrderNumbers");
        }
        if (ViewParams.HasValue<bool>("EditOnlyName"))
        {
            EditOnlyName = ViewParams.Get<bool>("EditOnlyName");
        }
        if (ViewParams.HasValue<FreightPackingType>("AdditionalData"))
        {
            _type = ViewParams.Get<FreightPackingType>("AdditionalData");
            ViewParams.RemoveParams("AdditionalData");
        }
        // A unit generated for a warehouse ("Generate pallet") takes the warehouse its opener hands.
        if (ViewParams.HasValue<NameDto>("Warehouse"))
        {
            _warehouseId = ViewParams.Get<NameDto>("Warehouse")?.Id;
            ViewParams.RemoveParams("Warehouse");
        }
        _isOutboundHandlingUnitContext = ViewParams.Get<bool>(OutboundHandlingUnitContextKey);
    }

    protected override async Task<bool> InitializeInternal()
    {
        // An existing unit is loaded before base initialization, so the base works on the stored
        // model.
        if (Id.HasValue)
            Model = await _palletService.GetAsync(Id.Value);

        await base.InitializeInternal();
        // The save assigns the unit to the orders its opener hands; a new unit takes the handed type.
        ShipOrderNumbers = string.Join(",", _shipOrders.Select(x => x.Name));
        // The handed type and warehouse apply only to new units, so an existing unit's values are
        // never overwritten.
        if (!Id.HasValue && _type.HasValue)
            Model.Type = _type;
        if (!Id.HasValue && _warehouseId.HasValue)
            Warehouse = await _warehouseService.Get(_warehouseId.Value);
        // Runs after the type is applied, because the check needs both name and type.
        await ValidateNameUniqueAsync();

        return true;
    }

    /// <summary>
    /// Stores the unit (the saved DTO, with its id and barcode, replaces Model), assigns it to the
    /// ship orders named in ShipOrderNumbers and tells the pallet list.
    /// </summary>
    protected override async Task<bool> SaveModelAsync(BaseChildControl window)
    {
        // The saved DTO replaces Model before assignment, because AssignPallets reads its
        // Id.Value.
        Model = await _palletService.SaveAsync(Model);
        await AssignPallets(Model);
        Messenger.Send(EventMessageTypes.PalletAdded, Model);

        return true;
    }

    /// <summary>
    /// Splits ShipOrderNumbers on commas, so "A,B" yields two numbers. Orders loaded without an id
    /// are dropped, and the unit is assigned to the rest. It returns true whether or not any orders
    /// were named.
    /// </summary>
    private async Task<bool> AssignPallets(PalletDto pallet)
    {
        if (!string.IsNullOrEmpty(ShipOrderNumbers))
        {
            List<long> shipOrderIds = (await _shipOrderService.LoadByNumbers(ShipOrderNumbers.Split(",")))
                .Where((x) => x.Id.HasValue).Select((x) => x.Id.Value).ToList();
            await _palletService.AssignPalletAsync(pallet.Id.Value, shipOrderIds);
            return true;
        }
        return true;
    }

    private async Task ValidateNameUniqueAsync()
    {
        // An empty name or missing type counts as unique, leaving those cases to the required
        // rules.
        if (string.IsNullOrEmpty(Name) || !Type.HasValue)
        {
            _isNameUnique = true;
            return;
        }
        // Passes the current Id, which is null for a new unit, together with the name and type.
        _isNameUnique = await _palletService.NameUniqueAsync(Id, null, Name, Type.Value);
    }

    /// <summary>
    /// Stores the chosen type, then re-checks the name, since uniqueness is per type.
    /// </summary>
    private async Task SetType(FreightPackingType? type)
    {
        SetProperty(() => Type, () => Model.Type, Model, type);
        await ValidateNameUniqueAsync();
        // Validation runs only after the server answer arrives, so the uniqueness rule reads the
        // fresh flag. Because the setter does not await, the error can appear shortly after
        // typing.
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Stores the typed name, then re-checks it against the server.
    /// </summary>
    private async Task SetName(string name)
    {
        SetProperty(() => Name, () => Model.Name, Model, name);
        await ValidateNameUniqueAsync();
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Asks the server for a number built from the linked ship orders, the unit kind's subtype and
    /// the warehouse, and uses it as the name.
    /// </summary>
    private async Task GenerateNumberAsync()
    {
        var shipOrderIds = _shipOrders.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        // The name is written straight to the model, bypassing SetName, so this method raises the
        // change and re-runs the uniqueness check and validation itself.
        base.Model.Name = await _palletService.GenerateNumberAsync(shipOrderIds, _terms.NumberSubType, Warehouse?.Id);
        RaisePropertyChanged(() => Name);
        await ValidateNameUniqueAsync();
        Validate(() => Name);
    }

    private async Task PrintLabelAsync()
    {
        // A Copies value of 0 or less prints one label; a value of 3 prints three.
        await _labelPrintProvider.PrintPalletBarcodeLabel(base.Model, Copies > 0 ? Copies : 1);
    }

    private async Task<bool> SearchWarehousesAsync(SearchFilterModel filter)
    {
        WarehouseDto[] array = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();
        // Skip 0 means the first page, so the list is replaced with a new collection and the
        // change is raised. Later pages are appended to the existing list. The return value tells
        // the caller whether the page had any rows.
        if (filter.Skip == 0L)
        {
            _warehouses = new ObservableRangeCollection<WarehouseDto>(array);
            RaisePropertyChanged(() => Warehouses);
        }
        else
        {
            _warehouses.AddRange(array);
        }
        return array.Any();
    }

    private async Task<bool> SearchLocationsAsync(SearchFilterModel filter)
    {
        // Locations are limited to the selected warehouse; with no warehouse chosen, WarehouseId
        // goes as null.
        IList<InventoryLocationListDto> data = await _inventoryLocationService.Search(new InventoryLocationFilter
        {
            Name = filter.Search,
            WarehouseId = Warehouse?.Id,
            Skip = filter.Skip,
            Take = filter.Take,
        });
        if (filter.Skip == 0L)
        {
            _locations = new ObservableRangeCollection<InventoryLocationListDto>(data);
            RaisePropertyChanged(() => Locations);
        }
        else
        {
            _locations.AddRange(data);
        }
        return data.Any();
    }

    private void ClearInventoryLocation()
    {
        base.Model.InventoryLocation = null;
        RaisePropertyChanged((() => InventoryLocation));
        Validate((() => InventoryLocation));
    }

    private void OpenBulkCreatePallet(BaseChildControl window)
    {
        // Passes the current warehouse, location and context flag to the bulk-create dialog
        // through the shared ViewParams.
        ViewParams["WarehouseId"] = Warehouse?.Id;
        ViewParams["InventoryLocationId"] = InventoryLocation?.Id;
        ViewParams[OutboundHandlingUnitContextKey] = _isOutboundHandlingUnitContext;
        try
        {
            // A custom title is passed only in the outbound context; otherwise the title is null.
            _navigationExplorer.ShowBulkCreatePallet(_isOutboundHandlingUnitContext ? _terms.BulkCreateTitle : null);
        }
        finally
        {
            // The flag is reset in finally, so it is cleared even if showing the dialog throws.
            ViewParams[OutboundHandlingUnitContextKey] = false;
        }
        // This window then closes as cancelled, so the unit being edited is not saved.
        NavigationManager.CloseWindow(window, new SCloseParameter
        {
            IsCancel = true
        });
    }

    private async Task<bool> SearchPackagesByName(SearchFilterModel filter)
    {
        IList<PackageItemDto> data = await _itemService.SearchPackageItems(filter.GetNameFilter());
        // Packages is null until a first page has been loaded, so an appended page depends on a
        // Skip 0 search having run first.
        if (filter.Skip == 0L)
        {
            Packages = new ObservableRangeCollection<PackageItemDto>(data);
            RaisePropertyChanged(() => Packages);
        }
        else
        {
            Packages.AddRange(data);
        }
        return data.Any();
    }
}
