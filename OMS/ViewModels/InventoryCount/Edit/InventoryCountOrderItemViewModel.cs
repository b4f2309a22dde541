/*
 * Backs one editable row of an inventory count order. It wraps an InventoryCountOrderItemDto and
 * exposes its item, location, pallet, quantities and users for binding, recomputing the difference
 * and validation as these change. Choosing an item, whether by hand, from a scan log, from a count
 * request or as a newly created item, marks the row as non-empty and turns on validation. In most
 * of these paths the parent editor is also asked to add a fresh empty row and renumber. The row
 * reads the warehouse, bucket and scan location from its parent InventoryCountOrderEditViewModel,
 * and calls the parent to refresh counters, commands and the wait state. Several lookups run
 * fire-and-forget from property setters, so those setters return before the loaded data arrives.
 */
using JetBrains.Annotations;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryCount.List;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.User;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Models.Order;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.Item;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.ViewModels.Core.Attributes;

namespace OMS.ViewModels.InventoryCount.Edit;

public class InventoryCountOrderItemViewModel : EditViewModel<InventoryCountOrderItemDto>, IOrderItemRowNumber, ISelectableItemViewModel, IInventoryCountSelectableRow
{
    private readonly InventoryCountLocationRequirement _locationRequirement;
    private readonly InventoryCountFindItemInstruction _findItemInstruction;
    private readonly ItemService _itemService;
    /// <summary>
    /// Created here rather than injected; it only formats the trigger texts from the model's
    /// trigger, the location name and the expected quantities.
    /// </summary>
    private readonly InventoryCountTriggerText _triggerText = new InventoryCountTriggerText();
    private readonly UserService _userService;
    private readonly InventoryLocationService _inventoryLocationService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly FreightPackingService _freightPackingService;
    /// <summary>
    /// Held through a WeakReferenceEx wrapper; ParentViewModel reads its Target, and yields null
    /// when no parent was ever set.
    /// </summary>
    private WeakReferenceEx<InventoryCountOrderEditViewModel> _parentViewModel;
    private int? _rowOrderNumber;
    private int? _rowOrderNumberGroupEndNumber;
    /// <summary>
    /// Starts true, so a new row counts as the empty placeholder row until SetNotEmptyItem runs.
    /// </summary>
    private bool _isEmptyItem = true;
    private bool _isHeader;
    private ObservableRangeCollection<SellingItemModel> _items;
    private ObservableRangeCollection<InventoryLocationQtyDto> _locations;
    private ObservableRangeCollection<FreightPackingDto> _pallet;
    private ObservableRangeCollection<UserListItemDto> _users;
    private bool _selected;
    private ObservableRangeCollection<UserListItemDto> _selectedUsers;

    public InventoryCountOrderItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger, ItemService itemService,
        UserService userService, InventoryLocationService inventoryLocationService,
        NavigationExplorer navigationExplorer, FreightPackingService freightPackingService,
        InventoryCountLocationRequirement locationRequirement, InventoryCountFindItemInstruction findItemInstruction) : base(validationManager, viewParams, navigationManager,
        messenger)
    {
        _locationRequirement = locationRequirement;
        _findItemInstruction = findItemInstruction;
        _itemService = itemService;
        _inventoryLocationService = inventoryLocationService;
        _userService = userService;
        _navigationExplorer = navigationExplorer;
        _freightPackingService = freightPackingService;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
        GetAsyncCommand(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand(() => AddNewItemOrderCommand, AddNewItem);

    public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand =>
        GetAsyncCommand(() => SearchLocationsByNameCommand, SearchLocationsByName);

    public AsyncDelegateCommand<SearchFilterModel> SearchPalletsByNameCommand =>
        GetAsyncCommand(() => SearchPalletsByNameCommand, SearchPalletsByName);

    /// <summary>
    /// The command can run only while DamagedQty is above zero; a null DamagedQty compares as false
    /// and disables it.
    /// </summary>
    public SimpleAsyncDelegateCommand ShowDamagedItemCommand => GetAsyncCommand(() => ShowDamagedItemCommand, ShowDamagedItem,
        () => DamagedQty > 0);
    public bool IsHidden { get; set; }
    /// <summary>
    /// Every set wraps the value in a new weak reference; callers that need the parent use ?. in
    /// most places because the getter can return null.
    /// </summary>
    public InventoryCountOrderEditViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<InventoryCountOrderEditViewModel>(value); }
    public ObservableRangeCollection<UserListItemDto> Users { get => _users; set => SetProperty(() => Users, ref _users, value); }
    public ObservableRangeCollection<UserListItemDto> SelectedUsers { get => _selectedUsers; set { _selectedUsers = value; RaisePropertyChanged(() => SelectedUsers); } }
    public decimal? ScannedQty
    {
        // Null is shown as 0 here, while HasScannedQty reads the raw model value, so "not scanned"
        // stays distinct from a scanned zero.
        get => Model.ScannedQty ?? 0;
        set
        {
            Model.ScannedQty = value;
            RaisePropertyChanged(() => ScannedQty);
            // HasScannedQty is derived from the same model field, so it is raised together with
            // ScannedQty.
            RaisePropertyChanged(() => HasScannedQty);
        }
    }
    public bool ScannedQtyIsValid { get; set; }
    public bool HasScannedQty => Model.ScannedQty != null;

    public string TriggerSummary => _triggerText.Summary(Model.Trigger, Location?.Name);
    public string TriggerDetails => _triggerText.Details(Model.Trigger, Location?.Name, Model.ExpectedWhenCreated, Model.CurrentExpected);
    public bool IsFindItemTask => _findItemInstruction.IsSearchTask(Model.GeneratedRowType);

    public long? PersistedId => Model?.Id;

    public bool LoadedCountingFinished { get; private set; }
    public long? LoadedLocationId { get; private set; }
    public decimal? LoadedCountedQty { get; private set; }

    /// <summary>
    /// Keeps the finished flag, location and counted quantity the row was loaded with, so a later
    /// save can tell whether counting changed since (the parent's RowsNeedingMoveDecision). An
    /// empty row with no model yet keeps the defaults.
    /// </summary>
    public void CaptureLoadedMoveState()
    {
        LoadedCountingFinished = Model?.CountingFinished ?? false;
        LoadedLocationId = Model?.Location?.Id;
        LoadedCountedQty = Model?.CountedQty;
    }

    public string FindItemLabel => _findItemInstruction.Label(Model.GeneratedRowType);

    public string SearchScopeSummary => Model.SearchScopeSummary;

    public string FindItemInstruction => _findItemInstruction.Line(Model.GeneratedRowType, Model.SearchScopeSummary);

    /// <summary>
    /// Feeds the IsDisableValidationProperty of Location's RequiredRule, so while this is true a
    /// missing location is not reported.
    /// </summary>
    public bool LocationNotRequiredYet => _locationRequirement.NotRequiredYet(Model.GeneratedRowType, Status, CountedQty, CountingFinished);

    public int? RowOrderNumber { get => _rowOrderNumber; set => SetProperty(() => RowOrderNumber, ref _rowOrderNumber, value); }
    public int? RowOrderNumberGroupEndNumber { get => _rowOrderNumberGroupEndNumber; set => SetProperty(() => RowOrderNumberGroupEndNumber, ref _rowOrderNumberGroupEndNumber, value); }

    public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

    public bool IsHeader { get => _isHeader; set => SetProperty(() => IsHeader, ref _isHeader, value); }

    public List<NameDto> UPCList { get => Model.UPCList; set { Model.UPCList = value; RaisePropertyChanged(() => UPCList); } }

    /// <summary>
    /// A row is editable only when it is not skipped, the parent is not showing the Damaged bucket,
    /// and counting on it has not been finished.
    /// </summary>
    public bool CanChange => Status != InventoryCountItemStatus.Skipped
                             && ParentViewModel.Bucket != InventoryCountBucket.Damaged
                             && !CountingFinished;

    /// <summary>
    /// The public setter also tells the parent that the selection changed. The explicit
    /// ISelectableItemViewModel.Selected below only updates the flag.
    /// </summary>
    public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.RaiseRowSelectionChanged(); } }

    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        // Fire-and-forget: the setter returns at once, while SetItemInternal finishes the
        // additional-info and location lookups later.
        set => SetItemInternal(value).Forget();
    }

    [RequiredRule(IsDisableValidationProperty = nameof(LocationNotRequiredYet))]
    public InventoryLocationQtyDto Location { get => Model.Location; set => SetProperty(() => Location, () => Model.Location, Model, value); }

    /// <summary>
    /// After storing the pallet, this starts LoadLocationByPallet without awaiting it, so the
    /// location can switch to the pallet's own location a moment later.
    /// </summary>
    public FreightPackingDto Pallet { get => Model.Pallet; set { SetProperty(() => Pallet, () => Model.Pallet, Model, value); LoadLocationByPallet().Forget(); } }

    /// <summary>
    /// Uses lifted equality, so two nulls count as equal and a null against a number does not.
    /// </summary>
    public bool IsExpectedEqualCounted => ExpectedQty == CountedQty;

    public decimal? ExpectedQty { get => Model.ExpectedQty; set { Model.ExpectedQty = value; RaisePropertyChanged(() => ExpectedQty); } }
    
    [NotNegativeRule]
    public decimal? CountedQty { get => Model.CountedQty; set { SetProperty(() => CountedQty, () => Model.CountedQty, Model, value); UpdateDifferenceQty(); RefreshLocationRequirement(); } }

    public bool CountingFinished { get => Model.CountingFinished; set => SetProperty(() => CountingFinished, () => Model.CountingFinished, Model, value); }

    public decimal? DifferenceQty { get => Model.DifferenceQty; set { Model.DifferenceQty = value; RaisePropertyChanged(() => DifferenceQty); } }

    public decimal? ExpectedWhenCreated => Model.ExpectedWhenCreated;
    public decimal? CurrentExpected => Model.CurrentExpected;
    public decimal? FinalDifference => Model.FinalDifference;
    public decimal? FinalExpectedUsed => Model.FinalExpectedUsed;
    public InventoryCountProgramType GeneratedByProgram => Model.GeneratedByProgram;
    public string GeneratedByRunId => Model.GeneratedByRunId;
    public DateTime? FinalizedAt => Model.FinalizedAt;
    public DateTime? CountedAt => Model.CountedAt;
    public bool InventoryChangedDuringCount => Model.InventoryChangedDuringCount;

    /// <summary>
    /// Declared against CountedQty through LessThanOrEqualsNumericRule, so the damaged quantity is
    /// checked relative to the counted one.
    /// </summary>
    [LessThanOrEqualsNumericRule(Order = 0, OppositeProperty = nameof(CountedQty))]
    public decimal? DamagedQty { get => Model.DamagedQty; set => SetProperty(() => DamagedQty, () => Model.DamagedQty, Model, value); }

    /// <summary>
    /// Warns when the shortfall exceeds the free stock at the location. With Qty 10, AllocatedQty 4
    /// and DifferenceQty -7, the check 7 &gt; 6 is true. A null DifferenceQty makes the comparison
    /// false.
    /// </summary>
    public bool ShowWarning => Location != null && -DifferenceQty > Location.Qty - Location.AllocatedQty;

    public NameDto InventoryAdjustment => Model.InventoryAdjustment;
    
    public InventoryCountItemStatus Status { get => Model.Status; set => SetProperty(() => Status, () => Model.Status, Model, value); }

    public ObservableRangeCollection<SellingItemModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

    public ObservableRangeCollection<InventoryLocationQtyDto> Locations { get => _locations; set { _locations = value; RaisePropertyChanged(() => Locations); } }
    
    public ObservableRangeCollection<FreightPackingDto> Pallets { get => _pallet; set { _pallet = value; RaisePropertyChanged(() => Pallets); } }
    
    public IList<BrandDto> Brands => Model?.Item?.AdditionalInfo?.Brands;

    public IList<NameDescriptionDto> Categories => Model?.Item?.AdditionalInfo?.Categories;

    /// <summary>
    /// Gives only a count, for example "3 locations"; it is null when the model has no move-from
    /// list.
    /// </summary>
    public string LocationName => MoveFromLocations == null
        ? null
        : $"{MoveFromLocations.Count} locations";
    
    public string PalletName => MoveFromPallets == null
        ? null
        : $"{MoveFromPallets.Count} pallets";

    public IList<NameDto> Channels => Model?.Item?.AdditionalInfo?.Channels;
    
    public IList<MoveFromLocationModel> MoveFromLocations { get => Model.MoveFromLocations; set => SetProperty(() => MoveFromLocations, () => Model.MoveFromLocations, Model, value); }
    
    /// <summary>
    /// A filtered copy that keeps only the move-from entries whose pallet has an Id; PalletName
    /// counts this list.
    /// </summary>
    public IList<MoveFromLocationModel> MoveFromPallets => MoveFromLocations?.Where(x => x.Pallet?.Id != null).ToList();
    
    public IList<long> InventoryCountRequestIds { get => Model.InventoryCountRequestIds; set => SetProperty(() => InventoryCountRequestIds, () => Model.InventoryCountRequestIds, Model, value); }
    
    public void CheckScannedQty()
    {
        // ScannedQty is never null here because its getter maps null to 0. With no expected
        // quantity, any positive scan is valid. Otherwise the scan must equal the expected
        // quantity: expected 5 with scanned 5 is valid, but expected null with scanned 0 is not.
        ScannedQtyIsValid = (ExpectedQty == null && ScannedQty > 0) || ScannedQty == ExpectedQty;
        RaisePropertyChanged(() => ScannedQtyIsValid);
    }

    private async Task SetItemInternal(SellingItemModel value)
    {
        // Returns early when SetProperty returns false, so none of the follow-up work below runs.
        if (!SetProperty(() => SelectedItem, () => Model.Item, Model, value, false, false))
        {
            return;
        }

        SetNotEmptyItem();
        if (SelectedItem != null)
        {
            // Additional info is fetched only for a saved item that has none yet, scoped to the
            // parent's warehouse.
            if (Model?.Item?.Id != null && Model.Item.AdditionalInfo == null)
            {
                Model.Item.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
                {
                    Ids = new List<long>(1) { SelectedItem.Id ?? 0 },
                    WarehouseId = ParentViewModel?.Warehouse?.Id
                });
            }

            if (!string.IsNullOrEmpty(Model.Item.AdditionalInfo?.SKUNumber))
            {
                // Works on a copy, adds the SKU number and removes duplicates by Name. Assigning
                // the copy through UPCList then raises the change.
                var upc = UPCList == null ? new List<NameDto>() : new List<NameDto>(UPCList);
                upc.Add(new NameDto { Name = Model.Item.AdditionalInfo.SKUNumber });
                UPCList = upc.DistinctBy(x => x.Name).ToList();
            }

            // Not awaited, so counters and commands below are refreshed before the location is
            // resolved.
            SetLocationByParent().Forget();
        }
        else
        {
            // Clearing the item also clears the location and quantities; setting CountedQty to
            // null recomputes DifferenceQty as 0 - expected.
            Location = null;
            ExpectedQty = null;
            CountedQty = null;
        }
        ParentViewModel?.RefreshCounters();
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    private async Task SetLocationByParent()
    {
        // The parent's current scan location wins over the row's own location. Location is then
        // cleared so that a record fetched for the previous item is not kept.
        long? selectedLocationId = ParentViewModel.ScanLocation?.Id ?? Location?.Id;
        Location = null;
        if (selectedLocationId is not null)
        {
            Locations = new ObservableRangeCollection<InventoryLocationQtyDto>();
            // Asks for at most one record, limited to that location id, the selected item and the
            // parent's warehouse, so the quantities belong to the new item. If nothing matches,
            // Location stays null.
            var filter = new InventoryLocationItemFilter
            {
                ItemId = SelectedItem?.Id,
                WarehouseId = ParentViewModel.Warehouse?.Id,
                Ids = new List<long> { selectedLocationId.Value },
                Skip = 0,
                Take = 1,
            };
            var searchData = await _inventoryLocationService.SearchByItem(filter);
            Location = searchData.FirstOrDefault();
        }
    }

    public override async Task Initialize()
    {
        try
        {
            await InitializeInternal();
        }
        finally
        {
            // Runs in finally so the row is marked initialized and bindings refresh even when
            // InitializeInternal throws; the exception still propagates.
            OnInitialized();
            RaisePropertiesChanged();
        }
    }

    public void AddUpc(string upc)
    {
        // Names are matched exactly, so a code that is already present is not added twice. The
        // existing list is changed in place.
        if (UPCList.Any(x => x.Name == upc))
        {
            return;
        }

        UPCList.Add(new NameDto { Name = upc });
        RaisePropertyChanged(() => UPCList);
    }

    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    bool ISelectableItemViewModel.Selected { get => Selected; set => SetSelection(value); }

    /// <summary>
    /// Sets the model directly and only raises Location, without the SetProperty path that the
    /// Location setter uses.
    /// </summary>
    public void SetLocation(InventoryLocationQtyDto location)
    {
        Model.Location = location;
        RaisePropertyChanged(() => Location);
    }
    
    public async Task<bool> SetItemByLog(SellingItemModel item, ScanExceptionDto log, bool needToAddDescription)
    {
        // When asked, the scan log's texts become the item's descriptions before the item is
        // stored.
        if (needToAddDescription)
        {
            item.Description = log.ExceptionLog;
            item.SecondaryDescription = log.SecondaryLog;
        }

        ParentViewModel?.Wait(true);
        // Assigned straight to the model, bypassing SetItemInternal. This means no parent scan
        // location is applied, and the location comes only from the log below.
        Model.Item = item;        
        if (Model?.Item?.Id != null && Model.Item.AdditionalInfo == null)
        {
            // Unlike SetItemInternal, this lookup passes no warehouse id.
            Model.Item.AdditionalInfo = await _itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel
            {
                Ids = new List<long>(1) { SelectedItem.Id ?? 0 }
            });
        }

        SetNotEmptyItem();
        Validate(() => SelectedItem);
        RaisePropertyChanged(() => SelectedItem);
        ParentViewModel?.RefreshCounters();
        ParentViewModel?.RaiseCanExecuteChanged();
        InventoryLocationQtyDto location = null;
        // With no location id on the log, the row's Location is set to null.
        if (log.LocationId is not null)
        {
            var filter = new InventoryLocationItemFilter
            {
                ItemId = item.Id,
                WarehouseId = ParentViewModel?.Warehouse?.Id,
                Ids = new List<long> { log.LocationId.Value },
                Skip = 0,
                Take = 1,
            };
            var searchData = await _inventoryLocationService.SearchByItem(filter);
            location = searchData.FirstOrDefault();
        }

        Location = location;
        ParentViewModel?.Wait(false);
        // Reports true whenever it gets here; the parent's wait state is turned off just before.
        return true;
    }

    public void SetNotEmptyItem(bool skipAddNew = false)
    {
        // Validation for the row is enabled here, with the default mode, at the moment it stops
        // being the empty placeholder.
        InitValidationManager();
        ValidationManager.Enabled = DefaultValidationMode;
        IsEmptyItem = false;
        Validate();
        // PrefillFrom passes true, so filling rows from requests does not make the parent add an
        // empty row or renumber on each call.
        if (!skipAddNew)
        {
            ParentViewModel.CheckAddNewEmptyOrderItem();
            ParentViewModel.UpdateRowNumbers();
        }

    }

    private void RefreshLocationRequirement()
    {
        RaisePropertyChanged(() => LocationNotRequiredYet);
        // Re-validates only once validation has been enabled, which happens in SetNotEmptyItem.
        if (ValidationManager != null && ValidationManager.Enabled)
        {
            Validate();
        }
    }

    private void UpdateDifferenceQty()
    {
        // In the Damaged bucket the difference is left untouched.
        if (ParentViewModel.Bucket == InventoryCountBucket.Damaged)
        {
            return;
        }

        // Nulls count as zero: counted 8 against expected 10 gives -2, and counted null against
        // expected 10 gives -10.
        DifferenceQty = (CountedQty ?? 0) - (ExpectedQty ?? 0);
        ParentViewModel.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Writes the finalized numbers straight into the model. The expected quantity and the
    /// difference then show the final values used, and the read-only properties that depend on them
    /// are raised.
    /// </summary>
    public void ApplyFinalizedValues(FinalizedInventoryCountItemDto finalized)
    {
        Model.CurrentExpected = finalized.CurrentExpected;
        Model.FinalExpectedUsed = finalized.FinalExpectedUsed;
        Model.FinalDifference = finalized.FinalDifference;
        Model.ExpectedQty = finalized.FinalExpectedUsed;
        Model.DifferenceQty = finalized.FinalDifference;
        RaisePropertyChanged(() => ExpectedQty);
        RaisePropertyChanged(() => CurrentExpected);
        RaisePropertyChanged(() => FinalDifference);
        RaisePropertyChanged(() => DifferenceQty);
        RaisePropertyChanged(() => CountedAt);
        RaisePropertyChanged(() => InventoryChangedDuringCount);
        RaisePropertyChanged(() => IsExpectedEqualCounted);
        RaisePropertyChanged(() => ShowWarning);
    }

    public async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // Searches include assembly items and are scoped to the parent's warehouse.
        var items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take){IncludeAssemblyItems = true, WarehouseId = ParentViewModel.Warehouse?.Id});
        // Skip 0 starts a new result list, and later pages are appended. The return value says
        // whether this page had any results.
        if (filter.Skip == 0)
        {
            Items = new ObservableRangeCollection<SellingItemModel>(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> AddNewItem(string value)
    {
        ParentViewModel.Wait(true);
        // The typed search text is passed to the quick item editor through ViewParams, with Id
        // cleared so that the editor opens for a new item.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = value;
        var item = _navigationExplorer.ShowQuickItemEdit().GetOutputResult<ItemDto>();

        if (item != null)
        {
            // The created item is reloaded as a full selling item for the warehouse. It is put at
            // the top of Items and selected, which runs SetItemInternal.
            var itemDetails = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
            {
                Ids = new List<long> { item.Id ?? 0 },
                UomType = UnitOfMeasureBusinessObjectType.Infrastructure,
                WarehouseId = ParentViewModel.Warehouse?.Id,
            });
            Items.Insert(0, itemDetails);
            SelectedItem = itemDetails;
        }

        ParentViewModel.Wait(false);

        return true;
    }

    protected override void InitModel()
    {
        base.InitModel();
        // An empty Guid marks a model without an identifier, so every row gets its own value
        // before it is saved.
        if (Model.UniqueIdentifier == Guid.Empty)
        {
            Model.UniqueIdentifier = Guid.NewGuid();
        }
    }

    public async Task<bool> SearchLocationsByName(SearchFilterModel obj)
    {
        // Location search is limited to the selected item and the parent's warehouse. It uses the
        // same paging as the item search: Skip 0 replaces the list and later pages append.
        var filter = new InventoryLocationItemFilter()
        {
            ItemId = SelectedItem?.Id, WarehouseId = ParentViewModel.Warehouse?.Id,
            Name = obj.Search,
            OrderBy = obj.OrderBy,
            OrderDirection = obj.OrderDirection,
            Skip = obj.Skip,
            Take = obj.Take
        };
        var locations = await _inventoryLocationService.SearchByItem(filter);
        if (filter.Skip == 0)
        {
            Locations = new ObservableRangeCollection<InventoryLocationQtyDto>(locations);
        }
        else
        {
            Locations.AddRange(locations);
        }

        return locations.Any();
    }

    public async Task<bool> SearchPalletsByName(SearchFilterModel obj)
    {
        // Only pallets are listed, limited to the selected item and the current location, with
        // quantities loaded.
        var filter = new FreightPackingFilter
        {
            ItemId = SelectedItem?.Id,
            Types = new[] { FreightPackingType.Pallet },
            InventoryLocationId = Location?.Id,
            LoadQty = true,
            LoadBySpecifiedLocation = true,
            Name = obj.Search,
            OrderBy = obj.OrderBy,
            OrderDirection = obj.OrderDirection,
            Skip = obj.Skip,
            Take = obj.Take
        };
        var pallets = await _freightPackingService.Search(filter);
        if (filter.Skip == 0)
        {
            Pallets = new ObservableRangeCollection<FreightPackingDto>(pallets);
        }
        else
        {
            Pallets.AddRange(pallets);
        }

        return pallets.Any();    
    }
    
    private async Task LoadLocationByPallet()
    {
        // Nothing is done without a pallet, when the pallet has no location, when the pallet
        // already sits at the current location, or when no saved item is selected.
        if (Pallet is null || Pallet.InventoryLocationId is null || Pallet.InventoryLocationId == Location?.Id || SelectedItem?.Id is null)
        {
            return;
        }
        
        var loc = await _inventoryLocationService.LoadById(Pallet.InventoryLocationId.Value, SelectedItem?.Id);

        // Builds the row's location from the loaded record, using AvailableInStock as Qty. It ties
        // the location to this pallet, and the pallet quantity is taken as 0 when null.
        Model.Location = new InventoryLocationQtyDto
        {
            Id = loc.Id,
            Name = loc.Name,
            Qty = loc.AvailableInStock,
            AllocatedQty = loc.AllocatedQty,
            BusinessObjectType = loc.BusinessObjectType,
            PalletId = Pallet.Id,
            ItemId = loc.ItemId,
            LocationType = loc.LocationType,
            WarehouseId = loc.WarehouseId,
            WithPalletQty = Pallet.Qty ?? 0
        };
        // Because the model was written directly, Location is raised and validated here by hand.
        RaisePropertyChanged(() => Location);
        Validate(() => Location);
    }
    
    public void InitUsers()
    {
        // SelectedUsers is replaced only when the model has at least one user; otherwise it keeps
        // its current value.
        if (Model.Users?.Count > 0)
        {
            SelectedUsers = new ObservableRangeCollection<UserListItemDto>(Model.Users);
        }
    }
    
    private async Task ShowDamagedItem()
    {
        // An unsaved row sends 0 as its id, since PersistedId is null until the model has an Id.
        await _itemService.LoadDamagedItems(new LoadDamagedItemsModel
        {
            InventoryCountItemIds = new List<long>(1){PersistedId ?? 0},
            SaleItemId = SelectedItem?.Id
        });
    }
    
    /// <summary>
    /// Fills a new row with the item a count request names, without the lookups of a manual
    /// choice; the row then counts as a real one. A null item (not returned by the lookup) leaves
    /// the row as it is.
    /// </summary>
    public void PrefillFrom(SellingItemModel item)
    {
        if (item == null)
            return;

        Model.Item = item;
        Model.ItemId = item.Id;
        RaisePropertyChanged(() => SelectedItem);
        // Adds the item's SKU number to the UPC list when it has one, as a manual choice does.
        InitUpcByItem(item);
        SetNotEmptyItem(true);
    }

    public void InitUpcByItem(SellingItemModel item)
    {
        // Without a SKU number the UPC list is left unchanged. Otherwise a copy with the SKU
        // appended is assigned through UPCList, which raises the change.
        if (!string.IsNullOrEmpty(item?.AdditionalInfo?.SKUNumber))
        {
            var upc = UPCList == null ? new List<NameDto>() : new List<NameDto>(UPCList);
            upc.Add(new NameDto { Name = item.AdditionalInfo.SKUNumber });
            UPCList = upc;
        }
    }
}
