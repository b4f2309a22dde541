/*
 * Backs one row of an inventory adjustment, where the user picks an item, a location and a unit of
 * measure, then enters a new quantity or a difference, and the row keeps its stock, cost, value,
 * carton case and lot figures in step. Choosing an item runs SetItem, which loads defaults and
 * extra item info from the item service. Changing the unit runs SetUnitOfMeasure, which has the
 * adjustment service convert stock, quantity and cost figures from the old unit to the new one.
 * NewQty drives QtyDifference, and quantity changes ask the service for a predicted item that
 * feeds Value. The parent InventoryAdjustmentViewModel is called back for revalidation, row
 * numbering, empty-row handling and lot dialogs, and GetModel packs the row for saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Controls;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UnitOfMeasure.Models.InventoryAdjustment;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Utils;
using OMS.Domain.Models.Filter;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Navigation;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.View.Core.Extensions;
using OMS.Models.Shared.Packing;

#nullable disable
namespace OMS.ViewModels.InventoryAdjustment;

public partial class InventoryAdjustmentItemViewModel : 
  BaseOrderItemViewModel<InventoryAdjustmentItemModel, InventoryAdjustmentViewModel>
{
  private readonly InventoryAdjustmentService _adjustmentService;
  private readonly InventoryLocationsManager _inventoryLocationsManager;
  private readonly UnitOfMeasureService _unitOfMeasureService;
  private readonly ICartonCaseManager _cartonCaseManager;
  private readonly IArchiveItemManager _archiveItemManager;
  private readonly ItemService _itemService;
  private readonly NavigationExplorer _navigationExplorer;
  private InventoryAdjustmentItemModel _selectedItem;
  private ObservableRangeCollection<InventoryAdjustmentItemModel> _items;
  /// <summary>
  /// Last result of the service's GetPredictedItem for this row; Value falls back to its
  /// OriginalValue when the difference is zero.
  /// </summary>
  private InventoryAdjustmentItemModel _predictedItem;
  private InventoryLocationDto _selectedLocation;
  private ObservableCollection<InventoryLocationDto> _locations;
  private bool _hasUomExtendedSettings;
  private UnitOfMeasureDto _selectedUnitOfMeasure;
  private decimal? _newQty;
  private string _memo;
  private long? _creatorId;
  private string _creatorName;
  private decimal? _qtyDifference;
  public string _newItemName;
  private bool _isItemAvgCost;
  private decimal? _availableInStock;
  private decimal? _unitPerCase;
  private decimal? _numberOfCases;
  private decimal? _allocated;
  private decimal? _totalQtyInStock;
  private bool _showUnallocateWarning;
  private SyncAdjustmentQBType? _selectedSyncAdjustmentQBType;
  private decimal? _itemCost;
  public decimal? ItemAvgCost;
  /// <summary>
  /// Id of the item's inventory unit, copied from the item in SetItem and kept apart from the
  /// selected unit, which the user can change.
  /// </summary>
  private long? _inventoryUnitOfMeasureId;
  /// <summary>
  /// Last non-null unit the row moved away from; UpdateItemInfoAsync converts from it when the
  /// previous unit was cleared to null.
  /// </summary>
  private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
  private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
  /// <summary>
  /// Lot lines of the row; LotNumber, LotsQty and ShowLotsQtyError are all derived from this list.
  /// </summary>
  private List<InventoryAdjustmentPackingItemDto> _packingItems;
  private DateTime? _expirationDate;
  /// <summary>
  /// Raised after a carton case result changes the quantity; QtyDifferenceFocusOut clears it and
  /// opens the lots dialog at most once per raise.
  /// </summary>
  public bool CheckLotsAfterChangeQty;
  private bool _isLotNumberedItem;
  private CartonCBMRuleDto _selectedCartonCBMRule;

  /// <summary>
  /// Empty placeholder rows skip the required rules on SelectedItem and NewQty, which name this
  /// property in their attributes.
  /// </summary>
  public bool DisableItemValidation => IsEmptyItem;

  /// <summary>
  /// Runs AddNewItem, which opens the archive item dialog with the typed text while the parent
  /// shows its busy state.
  /// </summary>
  public AsyncDelegateCommand<string> AddNewItemOrderCommand
  {
    get
    {
      return GetAsyncCommand<AsyncDelegateCommand<string>, string>((Expression<Func<AsyncDelegateCommand<string>>>) (() => AddNewItemOrderCommand), new Func<string, Task<bool>>(AddNewItem));
    }
  }

  /// <summary>
  /// Runs when the difference cell loses focus: spreads the value to other selected rows and may
  /// open the lots dialog.
  /// </summary>
  public DelegateCommand QTYDifferenceFocusOutCommand
  {
    get
    {
      return GetCommand<DelegateCommand>((Expression<Func<DelegateCommand>>) (() => QTYDifferenceFocusOutCommand), new Action(QtyDifferenceFocusOut));
    }
  }

  /// <summary>
  /// Paged item search; a filter with Skip 0 starts a new list, a later page is appended, and the
  /// bool result tells whether the page held any entry.
  /// </summary>
  public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
  {
    get
    {
      return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>((Expression<Func<AsyncDelegateCommand<SearchFilterModel>>>) (() => SearchItemsByNameCommand), new Func<SearchFilterModel, Task<bool>>(SearchItemsByName));
    }
  }

  /// <summary>
  /// Paged location search for the selected item, built the same way as the item search.
  /// </summary>
  public AsyncDelegateCommand<SearchFilterModel> LoadLocationsByNameCommand
  {
    get
    {
      return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>((Expression<Func<AsyncDelegateCommand<SearchFilterModel>>>) (() => LoadLocationsByNameCommand), new Func<SearchFilterModel, Task<bool>>(LoadLocationsByName));
    }
  }

  /// <summary>
  /// Paged search among the units of the item's unit-of-measure set.
  /// </summary>
  public AsyncDelegateCommand<SearchFilterModel> SearchUnitOfMeasuresCommand
  {
    get
    {
      return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>((Expression<Func<AsyncDelegateCommand<SearchFilterModel>>>) (() => SearchUnitOfMeasuresCommand), new Func<SearchFilterModel, Task<bool>>(SearchUnitOfMeasures));
    }
  }

  /// <summary>
  /// Opens the unit selector dialog and applies its outcome through ShowUomSelectorEditDialog.
  /// </summary>
  public SimpleAsyncDelegateCommand ShowUomSelectorEditDialogCommand
  {
    get
    {
      return GetAsyncCommand<SimpleAsyncDelegateCommand>((Expression<Func<SimpleAsyncDelegateCommand>>) (() => ShowUomSelectorEditDialogCommand), new Func<Task>(ShowUomSelectorEditDialog));
    }
  }

  /// <summary>
  /// Asks the parent to open the lots dialog for this row.
  /// </summary>
  public DelegateCommand ShowAddLotCommand
  {
    get
    {
      return GetCommand<DelegateCommand>((Expression<Func<DelegateCommand>>) (() => ShowAddLotCommand), new Action(ShowAddLotInternal));
    }
  }

  /// <summary>
  /// Opens the carton rule selector for the selected item and applies the chosen rule.
  /// </summary>
  public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand
  {
    get
    {
      return GetAsyncCommand<SimpleAsyncDelegateCommand>((Expression<Func<SimpleAsyncDelegateCommand>>) (() => OpenCartonCBMSelectorCommand), new Func<Task>(OpenCartonCBMSelector));
    }
  }

  public decimal? Qty { get; set; }

  public decimal? Amount { get; set; }

  public long? GroupId { get; set; }

  public decimal? OrderedInGroup { get; set; }

  public OrderItemGroupMode OrderItemGroupMode { get; set; }

  public string Description => SelectedItem?.Description;

  public string SKUNumber => SelectedItem?.SKUNumber;

  public decimal? AvailableInStock { get => _availableInStock; set => SetProperty(() => AvailableInStock, ref _availableInStock, value); }

  public decimal? UnitPerCase { get => _unitPerCase; set => SetProperty(() => UnitPerCase, ref _unitPerCase, value); }

  public decimal? NumberOfCases { get => _numberOfCases; set => SetProperty(() => NumberOfCases, ref _numberOfCases, value); }

  public decimal? Allocated { get => _allocated; set => SetProperty(() => Allocated, ref _allocated, value); }

  public decimal? TotalQtyInStock { get => _totalQtyInStock; set => SetProperty(() => TotalQtyInStock, ref _totalQtyInStock, value); }

  /// <summary>
  /// Stock counted in the row's unit before the adjustment, free plus allocated; for example 10
  /// available and 3 allocated give 13, and a missing figure counts as 0.
  /// </summary>
  public decimal QtyInStock
  {
    get
    {
      return (AvailableInStock ?? 0M) + (Allocated ?? 0M);
    }
  }

  public decimal? OriginalValue => SelectedItem?.OriginalValue;

  public decimal? OriginalAvarageItemCost => SelectedItem?.OriginalAvarageItemCost;

  /// <summary>
  /// Average cost per unit of the change, from Value and the difference; for example a Value of 50
  /// with a difference of -5 gives 10. A null or zero difference gives 0, which keeps the division
  /// from ever seeing zero.
  /// </summary>
  public decimal? NewAvarageItemCost
  {
    get => !QtyDifference.HasValue || QtyDifference.Value == 0M ? 0M : Math.Abs((Value ?? 0M) / (QtyDifference ?? 1M));
  }

  public bool SupportNegativeInventory { get; set; }

  /// <summary>
  /// Rules run by Order: a location is required first, then the item and location pair must be
  /// unique among rows, then the location must hold enough stock for a negative difference.
  /// </summary>
  [ActionRule(Order = 2, Action = "ValidateLocation", ErrorMessage = "Not enough on selected location")]
  [ActionRule(ErrorMessageCode = "v_duplicatedInventoryAdjustmentItem", Order = 1, Action = "ValidateSelectedItem")]
  [RequiredRule(Order = 0)]
  public InventoryLocationDto SelectedLocation { get => _selectedLocation; set => SetProperty(() => SelectedLocation, ref _selectedLocation, value); }

  public ObservableCollection<InventoryLocationDto> Locations { get => _locations; set => SetProperty(() => Locations, ref _locations, value); }

  public override List<OMS.Domain.Models.OrderDescription.OrderDescriptionModel> Descriptions { get; set; }

  [RequiredRule(IsDisableValidationProperty = "DisableItemValidation", Order = 0)]
  [ActionRule(ErrorMessageCode = "v_duplicatedInventoryAdjustmentItem", Order = 1, Action = "ValidateSelectedItem")]
  public InventoryAdjustmentItemModel SelectedItem
  {
    get => _selectedItem;
    // The setter starts SetItem without waiting; the field changes at once, while the lookups that
    // follow finish later and raise their own notifications.
    set => SetItem(value).Forget();
  }

  public bool ShowUnallocateWarning { get => _showUnallocateWarning; set => SetProperty(() => ShowUnallocateWarning, ref _showUnallocateWarning, value); }

  /// <summary>
  /// Only a changed value recomputes QtyDifference; code that sets the field directly must call
  /// RecalculateQtyDifference itself, as Roundup does.
  /// </summary>
  [RequiredRule(IsDisableValidationProperty = "DisableItemValidation", Order = 0)]
  [ActionRule(ErrorMessage = "New qty should be less than 0.", Order = 11, Action = "ValidateNewQty")]
  public decimal? NewQty { get => _newQty; set { if (SetProperty(() => NewQty, ref _newQty, value)) RecalculateQtyDifference(); } }

  /// <summary>
  /// Also written directly by SetItem and SetLocationWithDifferenceQty, which leave NewQty as it
  /// was.
  /// </summary>
  [RequiredRule(Order = 0)]
  public decimal? QtyDifference { get => _qtyDifference; set => SetProperty(() => QtyDifference, ref _qtyDifference, value); }

  public DateTime? ExpirationDate { get => _expirationDate; set => SetProperty(() => ExpirationDate, ref _expirationDate, value); }

  /// <summary>
  /// True only for a saved item (it has an Id) whose extra info says it has selling carton rules.
  /// </summary>
  public bool CanSelectCartonCBMRule => SelectedItem?.Id != null && (SelectedItem?.AdditionalInfo?.HasSellingCartonCBMRules ?? false);

  public bool IsUomBasedCase => SelectedUnitOfMeasure?.IsCased ?? false;

  public CartonCBMRuleDto SelectedCartonCBMRule
  {
    get => _selectedCartonCBMRule;
    // The setter starts SetCartonCBMRule without waiting; that method stores the rule only after
    // its unit pass finishes.
    set => SetCartonCBMRule(value).Forget();
  }

  [RequiredRule(Order = 0)]
  public SyncAdjustmentQBType? SelectedSyncAdjustmentQBType { get => _selectedSyncAdjustmentQBType; set => SetProperty(() => SelectedSyncAdjustmentQBType, ref _selectedSyncAdjustmentQBType, value); }

  public IList<long> InventoryCountOrderItemIds { get; set; }

  public decimal? ItemCost { get => _itemCost; set => SetProperty(() => ItemCost, ref _itemCost, value); }

  public bool IsItemAvgCost => _isItemAvgCost;

  [StringLengthRule(500, Order = 1)]
  public string Memo { get => _memo; set => SetProperty(() => Memo, ref _memo, value); }

  public long? CreatorId { get => _creatorId; set => SetProperty(() => CreatorId, ref _creatorId, value); }

  public string CreatorName { get => _creatorName; set => SetProperty(() => CreatorName, ref _creatorName, value); }

  /// <summary>
  /// Difference times cost: a difference of 4 at a cost of 2.5 gives 10. A zero difference gives
  /// the predicted item's original value, or the selected item's when no prediction exists yet; a
  /// missing item, difference or cost gives null.
  /// </summary>
  public decimal? Value
  {
    get
    {
      if (_selectedItem == null || !QtyDifference.HasValue || !ItemCost.HasValue)
        return null;
      if (QtyDifference.Value == 0M)
        return PredictedItem?.OriginalValue ?? _selectedItem.OriginalValue;
      return QtyDifference.Value * ItemCost.Value;
    }
  }

  /// <summary>
  /// Plain setter with no notification; UpdatePredictedItem raises Value itself after storing a new
  /// prediction.
  /// </summary>
  public InventoryAdjustmentItemModel PredictedItem
  {
    get => _predictedItem;
    set => _predictedItem = value;
  }

  public ObservableRangeCollection<InventoryAdjustmentItemModel> Items { get => _items; set => SetProperty(() => Items, ref _items, value); }

  public string NewItemName { get => _newItemName; set => SetProperty(() => NewItemName, ref _newItemName, value); }

  public bool CanUseUnitsOfMeasure { get; set; }

  [RequiredRule(IsEnableValidationProperty = "CanUseUnitsOfMeasure")]
  public UnitOfMeasureDto SelectedUnitOfMeasure
  {
    get => _selectedUnitOfMeasure;
    // The setter runs SetUnitOfMeasure without waiting, so picking a unit converts stock, quantity
    // and cost figures from the previous unit.
    set => SetUnitOfMeasure(value).Forget();
  }

  public string SelectedUnitOfMeasureAbbreviation => SelectedUnitOfMeasure?.Abbreviation;

  public long? InventoryUnitOfMeasureId { get => _inventoryUnitOfMeasureId; set => SetProperty(() => InventoryUnitOfMeasureId, ref _inventoryUnitOfMeasureId, value); }

  public ObservableRangeCollection<UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set => SetProperty(() => UnitOfMeasures, ref _unitOfMeasures, value); }

  /// <summary>
  /// Counts only lots that have a FreightPackingName: one such lot shows its name, two or more show
  /// a count such as "2 Lots", and none or no list gives null.
  /// </summary>
  public string LotNumber
  {
    get
    {
      List<InventoryAdjustmentPackingItemDto> source = PackingItems?.Where<InventoryAdjustmentPackingItemDto>((Func<InventoryAdjustmentPackingItemDto, bool>) (x => !string.IsNullOrEmpty(x.FreightPackingName))).ToList<InventoryAdjustmentPackingItemDto>();
      if (source == null || source.Count == 0)
        return (string) null;
      return source.Count == 1 ? source.First<InventoryAdjustmentPackingItemDto>().FreightPackingName : $"{source.Count} Lots";
    }
  }

  public List<InventoryAdjustmentPackingItemDto> PackingItems { get => _packingItems; set => SetProperty(() => PackingItems, ref _packingItems, value); }

  /// <summary>
  /// Lots can be shown only for a filled row whose difference is known and is zero or positive, so
  /// a row that removes stock never shows them.
  /// </summary>
  public bool CanShowLots
  {
    get
    {
      if (IsEmptyItem || SelectedItem == null)
        return false;
      Decimal? qtyDifference1 = QtyDifference;
      if (!qtyDifference1.HasValue)
        return false;
      qtyDifference1 = QtyDifference;
      Decimal qtyDifference2 = qtyDifference1.Value;
      Decimal num = 0M;
      return qtyDifference2 >= num;
    }
  }

  /// <summary>
  /// Sum of lot quantities as absolute values, so lots of -3 and 2 give 5; no list gives 0.
  /// </summary>
  public decimal LotsQty
  {
    get
    {
      return PackingItems?.Sum<InventoryAdjustmentPackingItemDto>((Func<InventoryAdjustmentPackingItemDto, Decimal>) (x => Math.Abs(x.Qty.GetValueOrDefault()))) ?? 0M;
    }
  }

  /// <summary>
  /// Raised when lots can be shown but their total differs from the absolute difference, for
  /// example a difference of 5 against lots totalling 4, and then only in edit mode for a
  /// lot-numbered item.
  /// </summary>
  public bool ShowLotsQtyError
  {
    get
    {
      if (!CanShowLots || LotsQty == Math.Abs(QtyDifference ?? 0M))
        return false;
      return ParentViewModel?.IsView == false && IsLotNumberedItem;
    }
  }

  public IList<long> InventoryCountRequestIds { get; set; }

  public bool HasUomExtendedSettings { get => _hasUomExtendedSettings; set => SetProperty(() => HasUomExtendedSettings, ref _hasUomExtendedSettings, value); }

  public bool IsLotNumberedItem { get => _isLotNumberedItem; set => SetProperty(() => IsLotNumberedItem, ref _isLotNumberedItem, value); }

  public InventoryAdjustmentItemViewModel(
    IValidationManager validationManager,
    InventoryAdjustmentService adjustmentService,
    ViewParams viewParams,
    OMS.Utils.Helpers.Messenger.Messenger messenger,
    NavigationManager navigationManager,
    InventoryLocationsManager inventoryLocationsManager,
    UnitOfMeasureService unitOfMeasureService,
    ICartonCaseManager cartonCaseManager,
    IArchiveItemManager archiveItemManager,
    ItemService itemService,
    NavigationExplorer navigationExplorer)
    : base(validationManager, viewParams, navigationManager, messenger)
  {
    _adjustmentService = adjustmentService;
    _inventoryLocationsManager = inventoryLocationsManager;
    _unitOfMeasureService = unitOfMeasureService;
    _cartonCaseManager = cartonCaseManager;
    _archiveItemManager = archiveItemManager;
    _itemService = itemService;
    _navigationExplorer = navigationExplorer;
  }

  /// <summary>
  /// Packs the row for saving; SelectedItem must be set, since its Id is read without a null check,
  /// and missing numbers are stored as 0.
  /// </summary>
  public InventoryAdjustmentModel GetModel()
  {
    InventoryAdjustmentModel model = new InventoryAdjustmentModel()
    {
      ItemId = SelectedItem.Id
    };
    model.NewQty = NewQty ?? 0M;
    model.UnitPerCase = UnitPerCase;
    model.NumberOfCases = NumberOfCases;
    model.TotalQtyInStock = TotalQtyInStock ?? 0M;
    model.QtyOnHand = AvailableInStock ?? 0M;
    model.Allocated = Allocated ?? 0M;
    model.Memo = Memo;
    model.OriginalValue = OriginalValue ?? 0M;
    // A cost typed on the row wins over the item's original average cost, and 0 is used when
    // neither is known.
    model.OriginalAvarageItemCost = ItemCost ?? OriginalAvarageItemCost ?? 0M;
    model.UnitOfMeasureId = ((BaseDto) SelectedUnitOfMeasure)?.Id;
    model.InventoryLocation = SelectedLocation;
    model.ExpirationDate = ExpirationDate;
    model.CartonCBMRule = SelectedCartonCBMRule;
    model.InventoryCountOrderItemIds = InventoryCountOrderItemIds;
    // A row with no sync type chosen is saved as OnRemainingQty, the same default SetItem applies.
    model.SyncAdjustmentQbType = SelectedSyncAdjustmentQBType.GetValueOrDefault(SyncAdjustmentQBType.OnRemainingQty);
    model.PackingItems = (IList<InventoryAdjustmentPackingItemDto>) PackingItems;
    model.InventoryCountRequestIds = InventoryCountRequestIds;
    return model;
  }

  /// <summary>
  /// Passes only when the row has neither handled nor unhandled validation errors.
  /// </summary>
  public bool IsValid() => !this.HasUnhandledErrors && !this.HasErrors;

  /// <summary>
  /// Switches the unit and converts the row's figures to it; doNotUpdateQty keeps NewQty as typed.
  /// Returns the converted model, or null when no conversion ran because the unit is unchanged or
  /// there is nothing to convert from.
  /// </summary>
  public async Task<UomInventoryAdjustmentModel> SetUnitOfMeasure(
    UnitOfMeasureDto value,
    bool doNotUpdateQty = false)
  {
    InventoryAdjustmentItemViewModel itemViewModel = this;
    // The old unit must be read before the field is overwritten, since UpdateItemInfoAsync needs
    // both units to convert.
    UnitOfMeasureDto oldMeasure = _selectedUnitOfMeasure;
    SetProperty(() => SelectedUnitOfMeasure, ref _selectedUnitOfMeasure, value);
    UomInventoryAdjustmentModel inventoryAdjustmentModel = await itemViewModel.UpdateItemInfoAsync(oldMeasure, itemViewModel.SelectedUnitOfMeasure, doNotUpdateQty);
    // Revalidation and the empty-row check run only after conversion, so they see the converted
    // stock and quantity.
    itemViewModel.ParentViewModel.RevalidateItems(new InventoryAdjustmentItemViewModel[1]
    {
      itemViewModel
    });
    ((BaseViewModel) itemViewModel).RaisePropertiesChanged();
    itemViewModel.ParentViewModel.CheckAddNewEmptyItem();
    return inventoryAdjustmentModel;
  }

  /// <summary>
  /// Searches items for the parent's customer and warehouse, one page per call.
  /// </summary>
  public async Task<bool> SearchItemsByName(SearchFilterModel filter)
  {
    InventoryAdjustmentItemViewModel model = this;
    IList<InventoryAdjustmentItemModel> inventoryAdjustmentItemModelList = await model._adjustmentService.SearchItemsByName(new ItemFilterModel()
    {
      Name = filter.Search,
      CustomerId = model.ParentViewModel.SelectedCustomerId,
      WarehouseId = model.ParentViewModel.Warehouse?.Id,
      Skip = filter.Skip,
      Take = filter.Take
    });
    // The first page replaces the list through the field and raises Items once; later pages are
    // appended to the list already bound.
    if (filter.Skip == 0L)
    {
      model._items = new ObservableRangeCollection<InventoryAdjustmentItemModel>((IEnumerable<InventoryAdjustmentItemModel>) inventoryAdjustmentItemModelList);
      RaisePropertyChanged(() => Items);
    }
    else
      model._items.AddRange((IEnumerable) inventoryAdjustmentItemModelList);
    return inventoryAdjustmentItemModelList.Any<InventoryAdjustmentItemModel>();
  }

  /// <summary>
  /// Finds an item by id and selects it; isItemId true compares the item's Id, false compares
  /// SKUNumber with the id's decimal text, so 1234 matches the SKU "1234" but not "01234". Returns
  /// false when nothing matches.
  /// </summary>
  public async Task<bool> SetItemById(long id, bool isItemId)
  {
    InventoryAdjustmentItemViewModel model = this;
    InventoryAdjustmentItemModel matchingItem = await model._adjustmentService.GetItemList(id, new CustomerFilterModel()
    {
      CustomerId = model.ParentViewModel.SelectedCustomerId,
      WarehouseId = model.ParentViewModel.Warehouse?.Id
    }).ContinueWith<InventoryAdjustmentItemModel>(t => !isItemId ? t.Result.FirstOrDefault<InventoryAdjustmentItemModel>((Func<InventoryAdjustmentItemModel, bool>) (x => x.SKUNumber == id.ToString())) : t.Result.FirstOrDefault<InventoryAdjustmentItemModel>((Func<InventoryAdjustmentItemModel, bool>) (x =>
    {
      long? candidateId = x.Id;
      long wantedId = id;
      return candidateId.GetValueOrDefault() == wantedId & candidateId.HasValue;
    })));
    // No match leaves the row as it was.
    if (matchingItem == null)
      return false;
    // After SetItem finishes, the row and the parent are refreshed, including the empty-row check
    // and row numbering.
    await model.SetItem(matchingItem).ContinueWith((Action<Task>) (t =>
    {
      ((BaseViewModel) model).RaisePropertiesChanged();
      model.ParentViewModel.CheckAddNewEmptyItem();
      model.ParentViewModel.RevalidateItems(new InventoryAdjustmentItemViewModel[1]
      {
        model
      });
      ((NotificationObject) model.ParentViewModel).RaisePropertiesChanged();
      model.ParentViewModel.UpdateRowNumbers();
    }));
    return true;
  }

  /// <summary>
  /// Loads one location for the selected item in the current unit and selects it; the selected item
  /// must have an Id. A difference is written only when one is given, without touching NewQty.
  /// </summary>
  public async Task SetLocationWithDifferenceQty(long id, decimal? differenceQty)
  {
    IList<InventoryLocationDto> dtoList = await this._inventoryLocationsManager.LoadByIds((IList<long>) new List<long>()
    {
      id
    }, this.SelectedItem.Id.Value, this.SelectedUnitOfMeasure?.Id);
    this.SelectedLocation = dtoList.FirstOrDefault<InventoryLocationDto>();
    if (!differenceQty.HasValue)
      return;
    this.QtyDifference = differenceQty;
  }

  /// <summary>
  /// The location stock the row's location editor lists: the parent's location search for the
  /// shown rows, one entry per location and item.
  /// </summary>
  public ObservableRangeCollection<InventoryLocationDto> EditLocationSearch => ParentViewModel?.InventoryLocationSearch;

  /// <summary>
  /// The row's quantity is given as a difference (QtyDifference) and not as a new quantity.
  /// </summary>
  public bool SendQtyToItemByDifference => !NewQty.HasValue && QtyDifference.HasValue;

  /// <summary>
  /// Sets the row's location; true when it was another location before.
  /// </summary>
  public bool SetLocation(InventoryLocationDto modelInventoryLocation)
  {
    // Rows are compared by location Id, so two null locations, or two objects sharing an Id, count
    // as unchanged.
    var changed = this._selectedLocation?.Id != modelInventoryLocation?.Id;
    this._selectedLocation = modelInventoryLocation;
    // The field is set directly and then validated and announced, because assigning the property
    // would go through SetProperty, which skips the notification when the value is unchanged.
    this.Validate<InventoryLocationDto>((Expression<Func<InventoryLocationDto>>) (() => this.SelectedLocation));
    this.RaisePropertyChanged<InventoryLocationDto>((Expression<Func<InventoryLocationDto>>) (() => this.SelectedLocation));
    return changed;
  }

  /// <summary>
  /// Runs full validation on the row and refreshes every binding, for example once the row stops
  /// being a placeholder.
  /// </summary>
  public void SetNotEmptyItem()
  {
    this.ValidationManager.Validate((object) this, false);
    ((NotificationObject) this).RaisePropertiesChanged();
  }

  /// <summary>
  /// The selected item must have an Id; results are filtered by the current unit and the parent's
  /// warehouse.
  /// </summary>
  public async Task<bool> LoadLocationsByName(SearchFilterModel filter)
  {
    InventoryAdjustmentItemViewModel model = this;
    IList<InventoryLocationDto> foundLocations = await model._inventoryLocationsManager.SearchForAdjustment(filter, model.SelectedItem.Id.Value, model.SelectedUnitOfMeasure?.Id, model.ParentViewModel.Warehouse?.Id);
    // Skip 0 starts a fresh collection; later pages are appended to the current one.
    if (filter.Skip == 0L)
      model.Locations = new ObservableCollection<InventoryLocationDto>((IEnumerable<InventoryLocationDto>) foundLocations);
    else
      model.Locations.AddRange((IEnumerable<InventoryLocationDto>) foundLocations);
    return foundLocations.Any<InventoryLocationDto>();
  }

  /// <summary>
  /// Rounds the quantity up to whole cases through the carton case manager, using the row's
  /// quantity, case figures, unit and carton rule.
  /// </summary>
  public void Roundup()
  {
    CartonCaseManagerResult caseManagerResult = this._cartonCaseManager.Roundup(this.GetCartonCaseManagerModel());
    // The field is set directly, so QtyDifference is recomputed explicitly two lines below before
    // the predicted item is requested.
    this._newQty = caseManagerResult.OrderItemQty;
    this.Validate<decimal?>((Expression<Func<decimal?>>) (() => this.NewQty));
    this.RaisePropertyChanged(nameof (NewQty));
    this.RecalculateQtyDifference();
    this.UpdatePredictedItem(this.NewQty ?? 0M);
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.Value));
    this.Validate<InventoryLocationDto>((Expression<Func<InventoryLocationDto>>) (() => this.SelectedLocation));
    this.ParentViewModel?.RaiseCanExecuteChanged();
    // Case count and units per case come from the same result and are written after the quantity,
    // announcing each one.
    this._numberOfCases = caseManagerResult.CasePack;
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.NumberOfCases));
    this._unitPerCase = caseManagerResult.QtyCasePack;
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.UnitPerCase));
  }

  /// <summary>
  /// Snapshot of the row's quantity and case settings in the form the carton case manager reads.
  /// </summary>
  private CartonCaseManagerModel GetCartonCaseManagerModel()
  {
    return new CartonCaseManagerModel()
    {
      Qty = this.NewQty,
      QtyCasePack = this.UnitPerCase,
      CasePack = this.NumberOfCases,
      UnitOfMeasure = this.SelectedUnitOfMeasure,
      CartonCbmRule = this.SelectedCartonCBMRule
    };
  }

  /// <summary>
  /// Writes the value with a notification only: no validation and no recalculation of quantity or
  /// difference.
  /// </summary>
  public void SetUnitPerCase(decimal? value)
  {
    this._unitPerCase = value;
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.UnitPerCase));
  }

  /// <summary>
  /// Writes the value with a notification only, like SetUnitPerCase.
  /// </summary>
  public void SetNumberOfCases(decimal? value)
  {
    this._numberOfCases = value;
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.NumberOfCases));
  }

  /// <summary>
  /// Stores the rule without the unit pass SetCartonCBMRule runs, so the quantities are kept.
  /// </summary>
  public void SetCartonCBMRuleWithoutCalculation(CartonCBMRuleDto value)
  {
    this._selectedCartonCBMRule = value;
    this.RaisePropertyChanged<CartonCBMRuleDto>((Expression<Func<CartonCBMRuleDto>>) (() => this.SelectedCartonCBMRule));
  }

  /// <summary>
  /// Stores the unit without UpdateItemInfoAsync, so no figure is converted.
  /// </summary>
  public void SetUnitOfMeasureWithoutCalculation(UnitOfMeasureDto value)
  {
    this._selectedUnitOfMeasure = value;
    this.RaisePropertyChanged<UnitOfMeasureDto>((Expression<Func<UnitOfMeasureDto>>) (() => this.SelectedUnitOfMeasure));
  }

  /// <summary>
  /// Sets a stored item without the prediction, stock and unit lookups SetItem runs, so the saved
  /// values of the line are kept.
  /// </summary>
  public void SetItemWithoutCalculation(InventoryAdjustmentItemModel value)
  {
    this._selectedItem = value;
    this.IsEmptyItem = false;
    this.RaisePropertyChanged<InventoryAdjustmentItemModel>((Expression<Func<InventoryAdjustmentItemModel>>) (() => this.SelectedItem));
  }

  /// <summary>
  /// Difference is the new quantity minus all stock, free and allocated; for example a new qty of
  /// 20 with 12 available and 3 allocated gives 5. A missing new quantity or missing stock clears
  /// it, while a missing allocation counts as 0.
  /// </summary>
  public void RecalculateQtyDifference()
  {
    if (this.NewQty.HasValue && this.AvailableInStock.HasValue)
      this._qtyDifference = this.NewQty.Value - this.AvailableInStock.Value - this.Allocated.GetValueOrDefault();
    else
      this._qtyDifference = null;
    this.RaisePropertyChanged("QtyDifference");
    this.Validate<decimal?>((Expression<Func<decimal?>>) (() => this.QtyDifference));
    // The warning shows when the removal is larger than the free stock; a new qty of 2 with 4
    // available and 4 allocated gives -6, and 6 is more than 4. Null figures keep it off.
    this.ShowUnallocateWarning = this._qtyDifference < 0M && -this._qtyDifference > this.AvailableInStock;
  }

  /// <summary>
  /// Applies the total stock for a new warehouse, then clears the location, because a location
  /// belongs to one warehouse, and asks for a fresh prediction.
  /// </summary>
  public void ApplyNewWarehouseInfo(QtyModel qtyModel)
  {
    this.TotalQtyInStock = qtyModel.Qty;
    this.RecalculateQtyDifference();
    this.SelectedLocation = (InventoryLocationDto) null;
    this.UpdatePredictedItem(this.NewQty ?? 0M);
  }

  /// <summary>
  /// Selecting or deselecting a row can change which parent commands may run.
  /// </summary>
  protected override void SelectedInternal()
  {
    this.ParentViewModel?.RaiseCanExecuteChanged();
  }

  /// <summary>
  /// Writes the selection flag without SelectedInternal, so the parent's commands are not
  /// requeried.
  /// </summary>
  public void SetSelection(bool value)
  {
    this._selected = value;
    this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.Selected));
  }

  /// <summary>
  /// Selects an item and loads what the row needs for it. It returns at once when the item is
  /// unchanged; otherwise it refreshes the parent, sets defaults for sync type, location, unit and
  /// stock, then loads case and extra item info, which decide the default quantity, carton rule and
  /// whether the unit popup opens.
  /// </summary>
  public async Task SetItem(
    InventoryAdjustmentItemModel value,
    bool showUomSelectorIfNeed = true)
  {
    // SetProperty returns false for the same item, so reselecting it keeps the row's entered
    // values.
    if (!this.SetProperty<InventoryAdjustmentItemModel>((Expression<Func<InventoryAdjustmentItemModel>>) (() => this.SelectedItem), ref this._selectedItem, value))
      return;
    this.IsEmptyItem = false;
    // The prediction is requested with the cost update flag raised, since a new item brings a new
    // cost.
    this.UpdatePredictedItem(this.NewQty ?? 0M, true);
    // Imported items skip the parent refresh here.
    if (value != null && !value.IsImport)
    {
      ((NotificationObject) this).RaisePropertiesChanged();
      this.ParentViewModel.RevalidateItems(new InventoryAdjustmentItemViewModel[1]
      {
        this
      });
      ((NotificationObject) this.ParentViewModel).RaisePropertiesChanged();
      this.ParentViewModel.UpdateRowNumbers();
      this.ParentViewModel.CheckAddNewEmptyItem();
    }
    // Only a missing sync type gets the default; a type already chosen is kept.
    if (!this.SelectedSyncAdjustmentQBType.HasValue)
      this.SelectedSyncAdjustmentQBType = SyncAdjustmentQBType.OnRemainingQty;
    this.SelectedLocation = this.SelectedItem?.DefaultLocation;
    this.TotalQtyInStock = this.SelectedItem?.TotalQtyInStock;
    // The item's own unit is taken as the current one with no conversion, because the stock
    // figures already come in that unit.
    this.SetUnitOfMeasureWithoutCalculation(value?.UnitOfMeasure);
    this.InventoryUnitOfMeasureId = value?.InventoryUnitOfMeasure?.Id;
    this.CanUseUnitsOfMeasure = ((BaseDto) value?.UnitOfMeasure) != null;
    ((NotificationObject) this).RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.CanUseUnitsOfMeasure));
    // Units per case come from the item's selling carton rule; imported rows keep their own value.
    if ((value == null || !value.IsImport) && this.SelectedItem?.Id.HasValue == true)
      this.UnitPerCase = (await this._itemService.LoadItemUnitPerCase(this.SelectedItem.Id.Value, CartonCBMRuleType.SellingCarton))?.Qty;
    if (this.SelectedItem?.Id.HasValue == true)
    {
      // The item is captured before the await, so the info lands on the item it was requested for
      // even if SelectedItem changes meanwhile.
      InventoryAdjustmentItemModel tempItem = this.SelectedItem;
      SellingItemAdditionalInfoModel iteminfo = await this._itemService.LoadSingleSellingItemsAdditionalInfo(new LoadSellingItemsAdditionalInfoModel()
      {
        Ids = ((IList<long>) new List<long>()
        {
          this.SelectedItem.Id.GetValueOrDefault()
        }),
        UomType = UnitOfMeasureBusinessObjectType.SalesOrder,
        WarehouseId = this.ParentViewModel?.Warehouse?.Id
      });
      tempItem.AdditionalInfo = iteminfo;
    }
    // A default selling carton rule with a case quantity sets NewQty, which also recomputes the
    // difference.
    if (this.SelectedItem?.AdditionalInfo?.DefaultSellingCartonCBMRule?.QtyInCaseUom.HasValue == true)
    {
      this.NewQty = this.SelectedItem?.AdditionalInfo?.DefaultSellingCartonCBMRule?.QtyInCaseUom;
    }
    else if (this.SelectedItem?.RuleQty.HasValue == true)
    {
      // Without such a rule, the item's rule quantity fills QtyDifference, but only when neither a
      // new quantity nor a difference is set yet.
      Decimal? newQty = this.NewQty;
      if (!newQty.HasValue)
      {
        newQty = this.QtyDifference;
        if (!newQty.HasValue)
          this.QtyDifference = this.SelectedItem.RuleQty;
      }
    }
    this.HasUomExtendedSettings = this.SelectedItem?.AdditionalInfo?.HasUomExtendedSettings ?? false;
    this.IsLotNumberedItem = this.SelectedItem?.AdditionalInfo?.LotNumberedItem ?? false;
    // Setting the property starts SetCartonCBMRule, which runs a unit pass and then stores the
    // rule.
    this.SelectedCartonCBMRule = this.SelectedItem?.AdditionalInfo?.DefaultSellingCartonCBMRule;
    // The unit popup opens only when the caller allows it and the item asks for it to always show.
    if (showUomSelectorIfNeed)
    {
      SellingItemAdditionalInfoModel info = this.SelectedItem?.AdditionalInfo;
      if (info != null && info.HasUomExtendedSettings && info.AlwaysShowUnitOfMeasurePopupOnPo)
        await this.ShowUomSelectorEditDialog();
    }
    ((NotificationObject) this).RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.CanShowLots));
    ((NotificationObject) this).RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.CanSelectCartonCBMRule));
  }

  /// <summary>
  /// Event handlers return void, so the async work is started without waiting.
  /// </summary>
  protected void AddSearchResultFromArchiveEventHandler(
    object sender,
    AddItemFromArchiveResultEventArgs e)
  {
    this.AddSearchResultFromArchive(e.Data).Forget();
  }

  /// <summary>
  /// Selects the item picked in the archive by its Id and then refreshes the row and the parent.
  /// </summary>
  protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
  {
    InventoryAdjustmentItemViewModel model = this;
    await model.SetItemById(result.Item.Id.GetValueOrDefault(), true).ContinueWith((Action<Task>) (t =>
    {
      ((BaseViewModel) model).RaisePropertiesChanged();
      model.ParentViewModel.CheckAddNewEmptyItem();
      model.ParentViewModel.RevalidateItems(new InventoryAdjustmentItemViewModel[1]
      {
        model
      });
      ((NotificationObject) model.ParentViewModel).RaisePropertiesChanged();
      model.ParentViewModel.UpdateRowNumbers();
    }));
    return true;
  }

  /// <summary>
  /// The archive handler is added here and removed in DestroyInternal, so a destroyed row stops
  /// reacting to archive results.
  /// </summary>
  protected override void AttachEvents()
  {
    this._archiveItemManager?.AddSearchResultFromArchive.Add(new EventHandler<AddItemFromArchiveResultEventArgs>(this.AddSearchResultFromArchiveEventHandler));
  }

  protected override void DestroyInternal()
  {
    this._archiveItemManager?.AddSearchResultFromArchive.Remove(new EventHandler<AddItemFromArchiveResultEventArgs>(this.AddSearchResultFromArchiveEventHandler));
    base.DestroyInternal();
  }

  /// <summary>
  /// In view mode every location passes. Otherwise a location is required, and a negative
  /// difference must be covered by the location's free stock plus what can be unallocated there.
  /// </summary>
  private bool ValidateLocation()
  {
    if (this.ParentViewModel.IsView)
      return true;
    if (this.SelectedLocation == null)
      return false;
    decimal? qtyDifference = this.QtyDifference;
    decimal num = 0M;
    // For example, a difference of -6 needs at least 6: 4 available plus 3 to unallocate passes,
    // while 4 plus 1 fails.
    if (qtyDifference.GetValueOrDefault() < num & qtyDifference.HasValue)
    {
      InventoryLocationDto selectedLocation = this.SelectedLocation;
      if (selectedLocation != null && selectedLocation.AvailableInStock + selectedLocation.AvailableToUnallocate >= Math.Abs(this.QtyDifference.Value))
        return true;
      return false;
    }
    return true;
  }

  /// <summary>
  /// An empty quantity passes here, since the required rule covers it. Without negative inventory
  /// support the quantity must be zero or more; with it, any quantity passes when stock is already
  /// negative, and otherwise it must still be zero or more.
  /// </summary>
  private bool ValidateNewQty()
  {
    decimal? newQty1 = this.NewQty;
    if (!newQty1.HasValue)
      return true;
    if (!this.SupportNegativeInventory)
    {
      Decimal? newQty2 = this.NewQty;
      Decimal num = 0M;
      return newQty2.GetValueOrDefault() >= num & newQty2.HasValue;
    }
    Decimal? availableInStock = this.AvailableInStock;
    Decimal num1 = 0M;
    if (!(availableInStock.GetValueOrDefault() < num1 & availableInStock.HasValue))
    {
      newQty1 = this.NewQty;
      Decimal num2 = 0M;
      return newQty1.GetValueOrDefault() >= num2 & newQty1.HasValue;
    }
    return true;
  }

  /// <summary>
  /// Opens the archive item dialog for the typed text, scoped to the parent's customer and
  /// warehouse, with the parent marked busy while it is open.
  /// </summary>
  private async Task<bool> AddNewItem(string value)
  {
    ((BaseViewModel) this.ParentViewModel).Wait(true);
    ArchiveItemOpenDialogParam archiveItemOpenDialogParam = new ArchiveItemOpenDialogParam();
    archiveItemOpenDialogParam.Search = value;
    archiveItemOpenDialogParam.CustomerId = this.ParentViewModel.SelectedCustomerId;
    BaseDto warehouse = this.ParentViewModel.Warehouse;
    archiveItemOpenDialogParam.WarehouseId = warehouse != null ? warehouse.Id : null;
    archiveItemOpenDialogParam.UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.Item;
    await this._archiveItemManager.AddNewItem(archiveItemOpenDialogParam);
    ((BaseViewModel) this.ParentViewModel).Wait(false);
    return true;
  }

  /// <summary>
  /// Fails when another filled row already has the same item Id and location Id; a row lacking a
  /// parent, an item or a location always passes.
  /// </summary>
  private bool ValidateSelectedItem()
  {
    if (this.ParentViewModel == null || this.SelectedItem == null || this.SelectedLocation == null)
      return true;
    return !this.ParentViewModel.InventoryAdjustments.Where<InventoryAdjustmentItemViewModel>((Func<InventoryAdjustmentItemViewModel, bool>) (x => !x.IsEmptyItem && x.SelectedItem != null && x.SelectedLocation != null)).Any<InventoryAdjustmentItemViewModel>((Func<InventoryAdjustmentItemViewModel, bool>) (x => x.SelectedItem.Id == this.SelectedItem.Id && x.SelectedLocation.Id == this.SelectedLocation.Id && x != this));
  }

  /// <summary>
  /// Asks the service for the item as it would be after the adjustment, using the row's unit,
  /// location, cost, stock and sync type. The method is async void, so callers continue before the
  /// result arrives.
  /// </summary>
  private async void UpdatePredictedItem(decimal newQty, bool needUpdateItemCost = false)
  {
    // Rows whose item has no Id get no prediction; a null item goes on to a query with item Id 0.
    if (this.SelectedItem?.Id.HasValue.Invert() ?? false)
      return;
    BaseDto selectedUnitOfMeasure = (BaseDto) this.SelectedUnitOfMeasure;
    PredictedItemQueryModel queryModel = new PredictedItemQueryModel();
    long? id = this.SelectedItem?.Id;
    queryModel.ItemId = id.HasValue ? id.GetValueOrDefault() : 0L;
    queryModel.WarehouseId = this.ParentViewModel.Warehouse?.Id;
    queryModel.UnitOfMeasureId = selectedUnitOfMeasure?.Id;
    queryModel.NewQty = newQty;
    queryModel.NeedUpdateItemCost = needUpdateItemCost;
    Decimal? itemCost = this.ItemCost;
    queryModel.ItemCost = itemCost ?? 0M;
    queryModel.SelectedLocationId = ((BaseDto) this.SelectedLocation)?.Id;
    queryModel.SyncAdjustmentType = this.SelectedSyncAdjustmentQBType;
    queryModel.AvailableInStock = this.AvailableInStock;
    InventoryAdjustmentItemModel adjustmentItemModel = await this._adjustmentService.GetPredictedItem(queryModel);
    // The prediction keeps the selected item's extra info, which the service result does not
    // carry.
    adjustmentItemModel.AdditionalInfo = this.SelectedItem?.AdditionalInfo;
    this.PredictedItem = adjustmentItemModel;
    // The sync type returned by the service replaces the row's choice.
    this.SelectedSyncAdjustmentQBType = adjustmentItemModel.SyncAdjustmentQBType;
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.Value));
  }

  /// <summary>
  /// When this row is selected, its difference is passed to the parent for the other selected rows.
  /// Then, if lots apply, their total is off and a quantity change is pending, the lots dialog
  /// opens once and the flag is cleared.
  /// </summary>
  private void QtyDifferenceFocusOut()
  {
    decimal? qtyDifference = this._qtyDifference;
    if (this._selected)
      this.ParentViewModel.BulkQtyDifferenceFocusOut(qtyDifference);
    if (!this.CanShowLots || !this.ShowLotsQtyError || !this.CheckLotsAfterChangeQty)
      return;
    this.CheckLotsAfterChangeQty = false;
    this.ParentViewModel.ShowAddLots(this);
  }

  /// <summary>
  /// Opens the unit selector with the row's item, quantity and unit, then applies the result by
  /// action. Save converts stock but keeps the quantity and takes the dialog's units per case.
  /// Reset converts everything. Back and carton actions convert and then put back the old quantity.
  /// </summary>
  private async Task ShowUomSelectorEditDialog()
  {
    if (this.SelectedItem == null)
      return;
    if (this.ParentViewModel == null)
      return;
    MireDex.Client.Utils.ViewParams viewParams1 = this.ViewParams;
    viewParams1[OMS.ViewModels.BulkEdit.InventoryAdjustment.Selector.Constants.InputParameter] = (object) new UnitOfMeasureSelectorModel()
    {
      ItemId = this.SelectedItem.Id.Value,
      CustomerId = this.ParentViewModel.SelectedCustomerId,
      UnitOfMeasureBusinessObjectType = UnitOfMeasureBusinessObjectType.Item,
      CurrentQty = this.NewQty,
      UnitOfMeasure = this.SelectedUnitOfMeasure
    };
    // The selector's input is handed over through ViewParams, and its result is read once the
    // dialog returns; no result or no action leaves the row unchanged.
    UnitOfMeasureSelectorResult measureSelectorResult = this._navigationExplorer.ShowBulkEditUomSelectorDialog().GetOutputResult<UnitOfMeasureSelectorResult>();
    if (measureSelectorResult == null || !measureSelectorResult.ActionType.HasValue)
      return;
    UnitOfMeasureSelectorActionType? actionType = measureSelectorResult.ActionType;
    if (actionType.GetValueOrDefault() == UnitOfMeasureSelectorActionType.Save)
    {
      await this.SetUnitOfMeasure(measureSelectorResult.UnitOfMeasureDto, true);
      this.UnitPerCase = measureSelectorResult.UnitPerCase;
    }
    else if (actionType.GetValueOrDefault() == UnitOfMeasureSelectorActionType.ResetToOriginal)
    {
      // When no conversion ran, the old case count is put back. Clearing the field first makes the
      // setter see a change and raise a notification even when the value is the same.
      Decimal? numberOfCases = this.NumberOfCases;
      UomInventoryAdjustmentModel adjustmentModel = await this.SetUnitOfMeasure(measureSelectorResult.UnitOfMeasureDto);
      if (adjustmentModel == null)
      {
        this._numberOfCases = null;
        this.NumberOfCases = numberOfCases;
      }
      else
      {
        // Clearing the field first makes NewQty's setter treat the converted value as a change, so
        // the difference is recomputed.
        this._newQty = null;
        this.NewQty = adjustmentModel.NewQty;
      }
    }
    // Save and Reset are handled above; these two actions keep the quantity the user had, even
    // though SetUnitOfMeasure converted it.
    if (actionType.GetValueOrDefault() == UnitOfMeasureSelectorActionType.BackWithoutSave || actionType.GetValueOrDefault() == UnitOfMeasureSelectorActionType.ApplyCartonCBM)
    {
      Decimal? newQty = this.NewQty;
      await this.SetUnitOfMeasure(measureSelectorResult.UnitOfMeasureDto);
      this._newQty = null;
      this.NewQty = newQty;
    }
  }

  /// <summary>
  /// Searches only the units of the selected item's unit set; Skip 0 replaces the list and later
  /// pages are appended.
  /// </summary>
  private async Task<bool> SearchUnitOfMeasures(SearchFilterModel filter)
  {
    IList<UnitOfMeasureDto> source = await this._unitOfMeasureService.SearchBySetIdWithoutCustom(new UnitOfMeasureFilter()
    {
      UnitOfMeasureSetId = this.SelectedItem?.UnitOfMeasureSetId,
      Name = filter.Search,
      Skip = filter.Skip,
      Take = filter.Take
    });
    if (filter.Skip == 0L)
      this.UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>((IEnumerable<UnitOfMeasureDto>) source);
    else
      this.UnitOfMeasures.AddRange((IEnumerable) source);
    return source.Any<UnitOfMeasureDto>();
  }

  /// <summary>
  /// Converts the row from the old unit to the new one through the adjustment service. Returns null
  /// with nothing changed when the new unit is null, when the ids match, or when there is no old
  /// unit and none remembered.
  /// </summary>
  private async Task<UomInventoryAdjustmentModel> UpdateItemInfoAsync(
    UnitOfMeasureDto oldMeasure,
    UnitOfMeasureDto newMeasure,
    bool doNotUpdateQty = false)
  {
    // Remembering the old unit lets a later change from null back to a unit still convert from it.
    if (oldMeasure != null)
      this._lastSelectedUnitOfMeasure = oldMeasure;
    if (newMeasure != null)
    {
      // For example, going from kg to null and then to lb converts from kg, the remembered unit.
      if (oldMeasure == null)
        oldMeasure = this._lastSelectedUnitOfMeasure;
      long? id;
      int nothingToConvert;
      if (oldMeasure != null)
      {
        id = oldMeasure.Id;
        long? newMeasureId = newMeasure.Id;
        nothingToConvert = id.GetValueOrDefault() == newMeasureId.GetValueOrDefault() & id.HasValue == newMeasureId.HasValue ? 1 : 0;
      }
      else
        nothingToConvert = 1;
      // Matching ids, two missing ids, or nothing to convert from all stop here.
      if (nothingToConvert != 0)
        return (UomInventoryAdjustmentModel) null;
      // Missing figures are sent as 0, and the old unit is passed separately as the source of the
      // conversion.
      UomInventoryAdjustmentModel measures = await this._adjustmentService.ConvertMeasures(new UomInventoryAdjustmentModel()
      {
        UnitOfMeasureId = newMeasure.Id,
        QtyOnHand = this.AvailableInStock.GetValueOrDefault(),
        TotalQtyInStock = this.TotalQtyInStock.GetValueOrDefault(),
        NewQty = this.NewQty.GetValueOrDefault(),
        Allocated = this.Allocated.GetValueOrDefault(),
        OriginalValue = this.OriginalValue.GetValueOrDefault(),
        OriginalAvarageItemCost = this.OriginalAvarageItemCost.GetValueOrDefault(),
        ItemCost = this.ItemCost.GetValueOrDefault()
      }, new UomObject()
      {
        UnitOfMeasureId = oldMeasure.Id
      });
      this.AvailableInStock = measures.QtyOnHand;
      this.Allocated = measures.Allocated;
      this.TotalQtyInStock = measures.TotalQtyInStock;
      // A saved location is reloaded in the new unit, so its stock figures match the row's.
      if (this.SelectedLocation?.Id.HasValue ?? false)
      {
        id = this._selectedItem?.Id;
        InventoryLocationDto forAdjustment = await this._inventoryLocationsManager.LoadForAdjustment(id.GetValueOrDefault(), this.SelectedUnitOfMeasure?.Id, this.ParentViewModel.Warehouse?.Id, this.SelectedLocation.Id.Value);
        this._selectedLocation = forAdjustment;
        this.RaisePropertyChanged<InventoryLocationDto>((Expression<Func<InventoryLocationDto>>) (() => this.SelectedLocation));
        this.ValidateLocation();
      }
      // A quantity is converted only when one was entered and the caller did not ask to keep it.
      if (this.NewQty.HasValue && !doNotUpdateQty)
        this.NewQty = measures.NewQty;
      // A cost is converted only when one was entered, so an empty cost stays empty.
      if (this.ItemCost.HasValue)
        this.ItemCost = measures.ItemCost;
      // The item's original value and cost are overwritten in place with the converted ones.
      if (this.SelectedItem != null)
      {
        this.SelectedItem.OriginalValue = measures.OriginalValue;
        this.SelectedItem.OriginalAvarageItemCost = measures.OriginalAvarageItemCost;
      }
      this.RaisePropertiesChanged();
      return measures;
    }
    return (UomInventoryAdjustmentModel) null;
  }

  private void ShowAddLotInternal()
  {
    this.ParentViewModel?.ShowAddLots(this);
  }

  /// <summary>
  /// Applies a carton case result: the quantity and units per case, then the difference, prediction
  /// and validation, and it arms the lots check for the next focus-out.
  /// </summary>
  private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
  {
    this._newQty = result.OrderItemQty;
    this.Validate<decimal?>((Expression<Func<decimal?>>) (() => this.NewQty));
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.NewQty));
    // Clearing the field makes the setter notify even when the case size is unchanged.
    this._unitPerCase = null;
    this.UnitPerCase = result.QtyCasePack;
    this.RecalculateQtyDifference();
    this.UpdatePredictedItem(this._newQty ?? 0M);
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.Value));
    this.Validate<InventoryLocationDto>((Expression<Func<InventoryLocationDto>>) (() => this.SelectedLocation));
    this.ParentViewModel?.RaiseCanExecuteChanged();
    this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.CanShowLots));
    this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.ShowLotsQtyError));
    this.CheckLotsAfterChangeQty = true;
    this.RevalidateCases();
    this.RaisePropertyChanged<bool>((Expression<Func<bool>>) (() => this.IsUomBasedCase));
  }

  /// <summary>
  /// Revalidates both case figures and refreshes them and the parent's commands.
  /// </summary>
  private void RevalidateCases()
  {
    this.Validate<decimal?>((Expression<Func<decimal?>>) (() => this.UnitPerCase));
    this.Validate<decimal?>((Expression<Func<decimal?>>) (() => this.NumberOfCases));
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.UnitPerCase));
    this.RaisePropertyChanged<decimal?>((Expression<Func<decimal?>>) (() => this.NumberOfCases));
    this.ParentViewModel?.RaiseCanExecuteChanged();
  }

  /// <summary>
  /// Runs a unit pass with the current unit before storing the rule. Passing the unit the row
  /// already has makes UpdateItemInfoAsync see matching ids, so the result is null and no figure is
  /// converted.
  /// </summary>
  private async Task<UomInventoryAdjustmentModel> SetCartonCBMRule(CartonCBMRuleDto value)
  {
    InventoryAdjustmentItemViewModel itemViewModel = this;
    UomInventoryAdjustmentModel inventoryAdjustmentModel = await itemViewModel.SetUnitOfMeasure(itemViewModel.SelectedUnitOfMeasure, true);
    itemViewModel._selectedCartonCBMRule = value;
    return inventoryAdjustmentModel;
  }

  /// <summary>
  /// Opens the carton rule selector for a saved item with its current rule, quantity and unit.
  /// ApplyRules stores the chosen rule and takes the converted quantity if one comes back, or else
  /// puts back the case count. None stores the rule and keeps the quantity.
  /// </summary>
  private async Task OpenCartonCBMSelector()
  {
    if (this.SelectedItem?.Id.HasValue == true)
    {
      MireDex.Client.Utils.ViewParams viewParams1 = this.ViewParams;
      string inputParameter = "InputParameter";
      CartonCBMRuleSelectorModel cbmRuleSelectorModel = new CartonCBMRuleSelectorModel();
      long? id = this.SelectedItem.Id;
      cbmRuleSelectorModel.ItemId = id.Value;
      cbmRuleSelectorModel.RuleType = CartonCBMRuleType.SellingCarton;
      cbmRuleSelectorModel.Extended = true;
      cbmRuleSelectorModel.CartonCBMRule = this.SelectedCartonCBMRule;
      cbmRuleSelectorModel.CurrentQty = this.NewQty;
      cbmRuleSelectorModel.UnitOfMeasure = this.SelectedUnitOfMeasure;
      viewParams1[inputParameter] = (object) cbmRuleSelectorModel;
      CartonCBMRuleSelectorResultModel result = this._navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();
      if (result != null)
      {
        CartonCBMRuleActionType? actionType = result.ActionType;
        CartonCBMRuleActionType rules = CartonCBMRuleActionType.ApplyRules;
        if (actionType.GetValueOrDefault() == rules & actionType.HasValue)
        {
          Decimal? numberOfCases = this.NumberOfCases;
          UomInventoryAdjustmentModel adjustmentModel = await this.SetCartonCBMRule(result.Rule);
          if (adjustmentModel == null)
          {
            // A null result puts back the case count; clearing the field first makes the setter
            // notify.
            this._numberOfCases = null;
            this.NumberOfCases = numberOfCases;
          }
          else
          {
            this._newQty = null;
            this.NewQty = adjustmentModel.NewQty;
          }
        }
        else
        {
          actionType = result.ActionType;
          CartonCBMRuleActionType none = CartonCBMRuleActionType.None;
          // With None, the chosen rule is stored, and the earlier quantity is written again
          // through the setter so the difference is recomputed.
          if (actionType.GetValueOrDefault() == none & actionType.HasValue)
          {
            Decimal? newQty = this.NewQty;
            await this.SetCartonCBMRule(result.Rule);
            this._newQty = null;
            this.NewQty = newQty;
          }
        }
      }
    }
  }

  /// <summary>
  /// True when the rule's units per case equal the row's; two nulls count as equal, and a null
  /// never equals a number.
  /// </summary>
  private bool IsSameUnitsPerCase(CartonCBMRuleDto x)
  {
    Decimal? unitsPerCase = x.UnitsPerCase;
    Decimal? unitPerCase = this.UnitPerCase;
    return unitsPerCase.GetValueOrDefault() == unitPerCase.GetValueOrDefault() & unitsPerCase.HasValue == unitPerCase.HasValue;
  }
}
