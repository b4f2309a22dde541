/*
 * Represents one editable row of the bulk pallet-creation screen, binding the name, warehouse and
 * inventory location of its PalletDto model and validating them. A user change to the warehouse or
 * location goes up to the parent screen through BulkSetWarehouse or BulkSetLocation. The parent
 * can push values down through SetWarehouse and SetLocation, which write the model directly and do
 * not call back up. On initialization the row fills in a location, taken from the parent's chosen
 * location or from the warehouse's default pallet location, and then checks that the name is
 * unique with the pallet service. Two paged search commands fill the warehouse and location pick
 * lists.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services;

namespace OMS.ViewModels.Dictionary.Pallet.BulkCreate;

public class BulkCreatePalletItemViewModel : EditViewModel<PalletDto>, ISelectableItemViewModel
{
    #region Data

    private readonly PalletService _palletService;
    private readonly WarehouseService _warehouseService;
    private readonly InventoryLocationService _inventoryLocationService;

    /// <summary>
    /// The parent is held through a weak reference and read only through ParentViewModel, so the
    /// row does not keep the parent screen alive.
    /// </summary>
    private WeakReferenceEx<BulkCreatePalletViewModel> _parentViewModel;

    /// <summary>
    /// Stays null until a search runs with Skip 0, which creates the collection; later pages append
    /// to it.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _warehouses;

    private ObservableRangeCollection<InventoryLocationListDto> _inventoryLocations;
    
    /// <summary>
    /// Starts false and is set by ValidateNameUniqueAsync; ServerUniqueRule on Name reads it
    /// through IsNameUnique.
    /// </summary>
    private bool _isNameUnique;

    private bool _selected;

    #endregion

    #region Constructor

    public BulkCreatePalletItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger
        , PalletService palletService, WarehouseService warehouseService, InventoryLocationService inventoryLocationService) : base(validationManager,
        viewParams, navigationManager, messenger)
    {
        _palletService = palletService;
        _warehouseService = warehouseService;
        _inventoryLocationService = inventoryLocationService;
    }

    #endregion

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehousesAsync);
    public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLocationsCommand, SearchLocationsAsync);

    #endregion

    #region Bindable properties

    public BulkCreatePalletViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<BulkCreatePalletViewModel>(value);
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses => _warehouses;
    public ObservableRangeCollection<InventoryLocationListDto> InventoryLocations => _inventoryLocations;

    /// <summary>
    /// A user toggle also asks the parent to re-check selection; the explicit interface setter
    /// below only updates the flag and does not call CheckSelection.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.CheckSelection(); } }
    public bool IsNameUnique => _isNameUnique;
    
    /// <summary>
    /// Rules run in Order: presence first, then the server uniqueness flag, then a limit of 50
    /// characters.
    /// </summary>
    [RequiredRule(Order = 0)]
    [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
    [StringLengthRule(50, Order = 2)]
    public string Name
    {
        get => Model.Name;
        // The uniqueness check is started without awaiting, and only when SetProperty reports a
        // change; Name is re-validated when the service call returns.
        set { if (SetProperty(() => Name, () => Model.Name, Model, value)) _ = ValidateNameUniqueAsync(); }
    }

    [RequiredRule(Order = 0)]
    public InventoryLocationListDto InventoryLocation
    {
        get => Model.InventoryLocation;
        // The parent receives this row and the new location; it is not called when the value is
        // unchanged.
        set { if (SetProperty(() => InventoryLocation, () => Model.InventoryLocation, Model, value)) ParentViewModel?.BulkSetLocation(this, value); }
    }

    [RequiredRule(Order = 0)]
    public WarehouseDto Warehouse
    {
        get => Model.Warehouse;
        set
        {
            // A location belongs to one warehouse, so a new warehouse clears it; the ticked rows take the warehouse too.
            if (SetProperty(() => Warehouse, () => Model.Warehouse, Model, value))
            {
                ClearInventoryLocation();
                ParentViewModel?.BulkSetWarehouse(this, value);
            }
        }
    }

    #endregion

    #region Methods

    public override void RaiseCanExecuteChanged()
    {
        // The screen's Save reads the rows' errors, so it is re-checked along with the row's own commands.
        ParentViewModel?.RaiseCanExecuteChanged();
        base.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Updates the flag and raises Selected without notifying the parent.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    /// <summary>
    /// Bypasses the Warehouse setter, so the current location is kept and BulkSetWarehouse is not
    /// called again; the field is validated at once.
    /// </summary>
    public void SetWarehouse(WarehouseDto warehouse)
    {
        Model.Warehouse = warehouse;
        RaisePropertyChanged(() => Warehouse);

        Validate(() => Warehouse);
    }

    /// <summary>
    /// Bypasses the InventoryLocation setter, so BulkSetLocation is not triggered again.
    /// </summary>
    public void SetLocation(InventoryLocationListDto inventoryLocation)
    {
        Model.InventoryLocation = inventoryLocation;
        RaisePropertyChanged(() => InventoryLocation);

        Validate(() => InventoryLocation);
    }

    /// <summary>
    /// Base initialization runs first, then the default location, which needs the model's
    /// warehouse, then the name check; the base result is returned unchanged.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();
        await LoadDefaultLocationAsync();
        await ValidateNameUniqueAsync();
        return result;
    }

    #endregion

    #region Locations

    private async Task LoadDefaultLocationAsync()
    {
        // With no warehouse id, no location is looked up and the current one is left as it is.
        if (Warehouse?.Id == null)
        {
            return;
        }

        // A location already chosen on the parent screen takes precedence over the warehouse
        // default and is applied through DeepClone.
        if (ParentViewModel.InventoryLocation != null)
        {
            SetLocation(ParentViewModel.InventoryLocation.DeepClone());
            return;
        }

        // Id is non-null here because of the check above.
        var locationResult = await _inventoryLocationService.LoadDefaultPalletLocationByWarehouseAsync(Warehouse.Id.Value);
        SetLocation(locationResult);
    }

    #endregion

    # region Uniqueness

    private async Task ValidateNameUniqueAsync()
    {
        // An empty name counts as unique, so only RequiredRule reports it and no service call is
        // made.
        if (string.IsNullOrEmpty(Name))
        {
            _isNameUnique = true;
            Validate(() => Name);
            RaiseCanExecuteChanged();
            return;
        }
            
        var nameValidationResult = await _palletService.NameUniqueAsync(null, null, Name, FreightPackingType.Pallet);
        _isNameUnique = nameValidationResult;
        Validate(() => Name);
        RaiseCanExecuteChanged();
    }

    #endregion
    
    #region Search

    /// <summary>
    /// For example, Skip 0 replaces the collection with the first page and raises Warehouses
    /// because the instance changed; Skip 20 appends the next page to the same collection.
    /// </summary>
    private async Task<bool> SearchWarehousesAsync(SearchFilterModel filter)
    {
        WarehouseDto[] warehouses = [.. await _warehouseService.Search(filter.GetNameFilter())];

        if (filter.Skip == 0)
        {
            _warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);
        }
        else
        {
            Warehouses.AddRange(warehouses);
        }

        // Returns false when the page came back empty.
        return warehouses.Any();
    }

    private async Task<bool> SearchLocationsAsync(SearchFilterModel filter)
    {
        // Scoped to the current warehouse; with no warehouse selected, WarehouseId is null.
        var results = await _inventoryLocationService.Search(new InventoryLocationFilter
        {
            Name = filter.Search,
            WarehouseId = Warehouse?.Id,
            Skip = filter.Skip,
            Take = filter.Take
        });

        if (filter.Skip == 0)
        {
            _inventoryLocations = new ObservableRangeCollection<InventoryLocationListDto>(results);
            RaisePropertyChanged(() => InventoryLocations);
        }
        else
        {
            InventoryLocations.AddRange(results);
        }

        return results.Any();
    }

    /// <summary>
    /// Validating after clearing makes the required error on InventoryLocation appear at once.
    /// </summary>
    private void ClearInventoryLocation()
    {
        Model.InventoryLocation = null;
        RaisePropertyChanged(() => InventoryLocation);

        Validate(() => InventoryLocation);
    }

    #endregion
}
