/*
 * Provides the view model for one line of an assembly order editor. It wraps an
 * AssemblyOrderItemModel and exposes its quantity, cost, unit, item, status and allocation as
 * bindable properties that write straight to the model. Placing an item through SetItem resets the
 * unit, cost and stock figure, rebuilds descriptions and notes, recalculates the amount and asks
 * the parent order view model to refresh its total. Changing the unit sends the current quantities
 * and cost to the assembly order service and writes the converted values back. The search commands
 * page the item and unit lists, and stock locations are loaded separately on demand.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.OrderDescription;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.AssemblyOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Schedule.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.Note;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.AssemblyOrder.Edit;
public partial class AssemblyOrderItemViewModel : BaseOrderItemViewModel<AssemblyOrderItemModel, AssemblyOrderViewModel>
{
    #region Private

    private readonly ItemService _itemService;
    private readonly UnitOfMeasureManager _unitOfMeasureManager;
    private readonly AssemblyOrderService _assemblyOrderService;

    /// <summary>
    /// Set from the selected item's InStock, or 0 when there is no item or it has no stock figure.
    /// </summary>
    private decimal _realAvailableQty;
    private bool _allQtyIsAvaliable;
    /// <summary>
    /// Starts true and is cleared only by SetItem once a non-null item is placed.
    /// </summary>
    private bool _isEmptyItem = true;
    /// <summary>
    /// True only while the selected item carries a unit; it switches the required rule on
    /// SelectedUnitOfMeasure on or off.
    /// </summary>
    private bool _canUseUnitsOfMeasure;

    /// <summary>
    /// Remembers the last non-null unit that was replaced, so a unit picked after the field was
    /// cleared can still be converted from it.
    /// </summary>
    protected UnitOfMeasureDto LastSelectedMeasure;

    #endregion

    #region Bindable properties

    private ObservableRangeCollection<SellingItemModel> _items;

    private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;

    private ObservableRangeCollection<InventoryLocationDto> _locations;

    #endregion

    #region Constructors

    public AssemblyOrderItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        ItemService itemService,
        UnitOfMeasureManager unitOfMeasureManager,
        AssemblyOrderService assemblyOrderService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _itemService = itemService;
        _unitOfMeasureManager = unitOfMeasureManager;
        _assemblyOrderService = assemblyOrderService;
    }

    #endregion

    #region Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByNameAsync);

    public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitsOfMeasureCommand, SearchUnitsOfMeasure);

    public DelegateCommand EditSettingsCommand => GetCommand(() => EditSettingsCommand, EditSettings);

    #endregion

    #region ViewModel Properties

    public bool CanChangeUnitOfMeasure { get; set; } = true;

    public PickedStatus PickedStatus => Model.PickedStatus;
    public decimal RealAvailableQty => _realAvailableQty;
    public bool AllQtyIsAvaliable => _allQtyIsAvaliable;

    /// <summary>
    /// Backed by Model.Qty; it must be present and at least 0.001.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    public virtual decimal? Ordered
    {
        get => Model.Qty;
        set => SetProperty(() => Ordered, () => Model.Qty, Model, value);
    }
        
    public decimal? OriginalQty { get; set; }
    public decimal? ReceivedQty => Model.ReceivedQty;

    public virtual decimal? ItemCost
    {
        get => Model.ItemCost;
        // The setter only stores and notifies; in this class the amount is recomputed only by
        // CalculateAmount or UpdateAmount.
        set
        {
            Model.ItemCost = value;
            RaisePropertyChanged(() => ItemCost);
        }
    }

    public long? OriginalItemId { get; set; }

    /// <summary>
    /// The setter goes through SetItem without substitution, so binding a new item also resets the
    /// unit, cost, notes and amount.
    /// </summary>
    [RequiredRule]
    public SellingItemModel SelectedItem
    {
        get => Model.Item;
        set => SetItem(value);
    }

    public ObservableRangeCollection<SellingItemModel> Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures
    {
        get => _unitOfMeasures;
        set
        {
            _unitOfMeasures = value;
            RaisePropertyChanged(() => UnitOfMeasures);
        }
    }

    /// <summary>
    /// Stock locations of the line's item and unit in the order's warehouse, filled by
    /// <see cref="SetLocationsAsync"/>.
    /// </summary>
    public ObservableRangeCollection<InventoryLocationDto> Locations
    {
        get => _locations;
        set
        {
            _locations = value;
            RaisePropertyChanged(() => Locations);
        }
    }

    public bool CanUseUnitsOfMeasure => _canUseUnitsOfMeasure;

    /// <summary>
    /// Required only while CanUseUnitsOfMeasure is true, that is, while the item has a unit.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(CanUseUnitsOfMeasure))]
    public UnitOfMeasureDto SelectedUnitOfMeasure
    {
        get => Model.UnitOfMeasure;
        set
        {
            // A picked unit converts the line's quantities and cost from the unit it replaces.
            var oldMeasure = Model.UnitOfMeasure;
            // Conversion runs only when SetProperty reports that the value actually changed.
            if (SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
            {
                RecalculateByUnitOfMeasure(oldMeasure, value);
            }
        }
    }

    public virtual decimal Amount
    {
        // A null model amount reads as 0.
        get => Model.Amount ?? 0m;
        set
        {
            Model.Amount = value;
            RaisePropertyChanged(() => Amount);
        }
    }

    public decimal? AvailableQty
    {
        get => Model.AvailableQty;
        set
        {
            Model.AvailableQty = value;
            RaisePropertyChanged(() => AvailableQty);
        }
    }

    public decimal? NotAvailableQty => Model.NotAvailableQty;

    public AssemblyOrderItemStatus Status
    {
        get => Model.Status;
        set
        {
            Model.Status = value;
            RaisePropertyChanged(() => Status);
        }
    }
    public AllocationType AllocationType
    {
        get => Model.AllocationType;
        set
        {
            Model.AllocationType = value;
            RaisePropertyChanged(() => AllocationType);
        }
    }

    #endregion

    #region Descriptions

    public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => Model.Descriptions = value; }

    #endregion

    #region Notes

    /// <summary>
    /// Notes stay editable unless the parent order is Closed.
    /// </summary>
    public bool CanEditNotes => ParentViewModel.Status != AssemblyOrderStatus.Closed;

    public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

    #endregion

    #region Methods

    /// <summary>
    /// A row is blank until an item is put on it, or until it is built over a loaded line that has
    /// one.
    /// </summary>
    public override bool IsEmptyItem => _isEmptyItem && Model?.Item == null;

    /// <summary>
    /// Takes the rate, cost and costed quantity a referencing line passes to this one.
    /// </summary>
    public Task SetRate(SetRateViewModel rate)
    {
        Model.OriginalRate = rate.Rate;
        Model.CostedRate = rate.Cost;
        Model.CostedQuantity = rate.CostedQty;
        // The model fields are set directly, so all bindings are refreshed at once.
        RaisePropertiesChanged();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Notes and descriptions exist only while an item is selected. With no item, the notes are
    /// cleared.
    /// </summary>
    public void TryCreateNotes(IList<OrderNoteModel> notes)
    {
        if (SelectedItem != null)
        {
            // An empty list means default notes are built from the item's internal note; otherwise
            // the given notes are added one by one. SetItem always passes an empty list.
            if (notes.Count == 0)
            {
                Model.TryInitOrderNotes(BusinessObjectType.SaleOrderItem, SelectedItem?.InternalNote);
            }
            else
            {
                foreach (OrderNoteModel item in notes)
                {
                    Model.Notes.AddNote(item);
                }
            }
        }
        else
        {
            Model.Notes?.Clear();
        }

        RaisePropertyChanged(() => Notes);
    }

    public virtual void CalculateAmount()
    {
        // If either operand is null the product is null and becomes 0. Example: Ordered 3 and
        // ItemCost 2.5 give 7.5, then RoundRate is applied.
        Model.Amount = (Ordered * ItemCost).GetValueOrDefault().RoundRate();

        RaisePropertyChanged(() => Amount);

        // Each change to the line amount is pushed up to the order total.
        ParentViewModel?.CalculateTotalAmount();
    }

    public virtual bool IsValid()
    {
        // Unhandled errors fail the line even when HasErrors is false.
        if (HasUnhandledErrors)
        {
            return false;
        }

        return !HasErrors;
    }

    /// <summary>
    /// Puts the item on the line. A real change makes the line a non-empty row and resets its unit,
    /// cost and real available quantity from the item; descriptions and notes are rebuilt and the
    /// amount recalculated. With isSubstitution the id of the item being replaced is kept in
    /// OriginalItemId.
    /// </summary>
    public void SetItem(SellingItemModel item, bool isSubstitution = false)
    {
        // Captured before SetProperty overwrites Model.Item, so a substitution can record the
        // replaced id.
        var previousItemId = Model.Item?.Id;
        // Setting the same item again resets nothing.
        if (!SetProperty(() => SelectedItem, () => Model.Item, Model, item))
        {
            return;
        }

        if (isSubstitution)
        {
            OriginalItemId = previousItemId;
        }

        // A null item marks the row empty, turns off units, clears the unit and cost and sets
        // stock to 0.
        _isEmptyItem = item == null;
        _canUseUnitsOfMeasure = item?.UnitOfMeasure != null;
        // The unit is written to the model directly, bypassing the SelectedUnitOfMeasure setter,
        // so no conversion runs for the new item.
        Model.UnitOfMeasure = item?.UnitOfMeasure;
        Model.ItemCost = item?.ItemCost;
        _realAvailableQty = item?.InStock ?? 0m;

        TryCreateDescriptions();
        // Passing an empty list makes the notes start again from the new item's defaults.
        TryCreateNotes(new List<OrderNoteModel>());
        CalculateAmount();

        RaisePropertiesChanged();
    }

    /// <summary>
    /// Loads the substitute item for the order's warehouse first, because SetItem may reset the
    /// quantity, cost or unit. The substitute's own values are applied only after that, so they are
    /// the ones that remain.
    /// </summary>
    /// <summary>
    /// Reloads <see cref="Locations"/> for the line's item and unit in the order's warehouse; a line
    /// without an item has none.
    /// </summary>
    public async Task SetLocationsAsync()
    {
        // A line with no item, or whose item has no id, gets an empty location list.
        if (SelectedItem?.Id == null)
        {
            Locations = new ObservableRangeCollection<InventoryLocationDto>();
            return;
        }

        // The location service is resolved from the container at call time rather than taken in
        // the constructor.
        var inventoryLocationService = DependencyLocatorBase.DependencyContainer.Resolve<InventoryLocationService>();
        // Skip 0 with Take int.MaxValue asks for every matching location in a single page.
        var locations = await inventoryLocationService.SearchForReceive(new InventoryReceiveLocationFilter
        {
            ItemId = SelectedItem.Id,
            UnitOfMeasureId = SelectedUnitOfMeasure?.Id,
            WarehouseId = ParentViewModel?.Warehouse?.Id,
            Skip = 0,
            Take = int.MaxValue
        });

        Locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
    }

    public async Task MapSubstitutedItem(ItemSubstitutedBillOfMaterialDto model)
    {
        var itemModel = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
        {
            Ids = new List<long> { model.ItemId },
            WarehouseId = ParentViewModel.Warehouse?.Id
        });
            
        // SetItem records the previous item id and resets the unit and cost, so the
        // bill-of-material values below are assigned after it and override those defaults.
        SetItem(itemModel, true);

        Ordered = model.Qty;
        ItemCost = model.ItemCost;
        // Written to the model directly so that no unit conversion is triggered for values that
        // are already in this unit.
        Model.UnitOfMeasure = model.UnitOfMeasure;

        RaisePropertiesChanged();
    }

    protected virtual void UpdateAmount()
    {
        // Unlike CalculateAmount, each null operand counts as 0, and the amount is also validated.
        decimal amount = (ItemCost ?? 0) * (Ordered ?? 0);
        Model.Amount = amount.RoundRate();

        RaisePropertyChanged(() => Amount);

        Validate(() => Amount);

        ParentViewModel?.CalculateTotalAmount();
    }

    protected virtual void UpdateItemCost()
    {
        int number = 1;

        // The divisor falls back to 1 when Ordered is null or 0. Example: Amount 10 with Ordered 4
        // gives a cost of 2.5; with Ordered 0 the cost is 10.
        var amount = (Ordered ?? 0) == 0 ? number : Ordered;
        decimal cost = Amount / (amount ?? number);
        Model.ItemCost = cost.RoundRate();

        RaisePropertyChanged(() => ItemCost);

        Validate(() => ItemCost);

        ParentViewModel?.CalculateTotalAmount();
    }

    /// <summary>
    /// The unit setter does not wait on this method, so the converted values arrive only after the
    /// service replies.
    /// </summary>
    protected virtual async void RecalculateByUnitOfMeasure(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure)
    {
        // Every non-null unit being replaced is remembered for later conversions.
        if (oldMeasure is not null)
        {
            LastSelectedMeasure = oldMeasure;
        }

        // Clearing the unit to null converts nothing.
        if (newMeasure is not null)
        {
            // When a null unit is replaced, the last remembered unit is used as the source; if
            // none was ever set, there is nothing to convert from.
            oldMeasure ??= LastSelectedMeasure;

            if (oldMeasure is null)
            {
                return;
            }

            // The values are expressed in the old unit and are identified by its id; the service
            // converts them to newMeasure's id.
            var unitOfMesearObject = new UomAssemblyOrderItemModel
            {
                UnitOfMeasureId = oldMeasure.Id.Value,
                Ordered = Ordered,
                OrderedInGroup = Model.OrderedInGroup,
                ItemCost = ItemCost,
                OriginalQty = OriginalQty
            };

            var converted = await _assemblyOrderService.ConvertItems([unitOfMesearObject], newMeasure.Id);

            var orderItem = converted.FirstOrDefault();

            // If the service returns nothing, the line keeps its current values.
            if (orderItem != null)
            {
                // The amount is not recomputed here.
                Ordered = orderItem.Ordered;
                Model.OrderedInGroup = orderItem.OrderedInGroup;
                ItemCost = orderItem.ItemCost;
                OriginalQty = orderItem.OriginalQty;
            }
        }
    }

    protected override void SelectedInternal()
    {
        // Lets the parent re-query its commands when this line's selection changes.
        ParentViewModel?.RaiseCanExecuteChanged();
    }

    private void TryCreateDescriptions()
    {
        if (SelectedItem != null)
        {
            // Descriptions are built from the item's primary and secondary descriptions and its
            // default description type, with the same business object type that the notes use.
            Model.TryInitOrderDescriptions(BusinessObjectType.SaleOrderItem, SelectedItem.Description,
                SelectedItem.SecondaryDescription, SelectedItem.DefaultDescriptionType);
        }
        else
        {
            // With no item, the descriptions are dropped entirely rather than emptied.
            Descriptions = null;
        }

        RaisePropertyChanged(() => Descriptions);
    }

    #endregion

    #region Commands Methods

    private void EditSettings()
    {
        // Hands this line to the parent's allocation check, passing false.
        ParentViewModel.CheckAllocationInfo(this, false);
    }
        
    private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
    {
        // Assembly items are included, and results are scoped to the order's warehouse.
        IList<SellingItemModel> items = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
        {
            IncludeAssemblyItems = true,
            WarehouseId = ParentViewModel.Warehouse?.Id
        });

        // Skip 0 means a new search, so the list is replaced; later pages are appended. The return
        // value tells whether the page held any items.
        if (filter.Skip == 0)
        {
            Items = new(items);
        }
        else
        {
            Items.AddRange(items);
        }

        return items.Any();
    }

    private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
    {
        // Only units in the selected item's unit set, excluding custom ones, are searched and
        // filtered by name; with no item the set id is null.
        IList<UnitOfMeasureDto> items = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter
        {
            UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
            Name = filter.Search,

            Skip = filter.Skip,
            Take = filter.Take
        });

        // Paging works the same way as the item search: the first page replaces the list and later
        // pages are appended.
        if (filter.Skip == 0)
        {
            UnitOfMeasures = new(items);
        }
        else
        {
            UnitOfMeasures.AddRange(items);
        }

        return items.Any();
    }

    #endregion
}
