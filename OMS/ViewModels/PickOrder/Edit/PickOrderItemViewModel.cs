/*
 * A view model for one pick order line. It wraps a PickOrderItemModel, exposes its fields for
 * binding, and adds searches, validation rules and case and pallet math for the line. Setting
 * SelectedItem starts SetItemAsync. That method releases the old allocation, copies the chosen
 * item's defaults into the model, resolves and tries to allocate its default location, derives
 * case packing, sets the pick status and then calls the parent's AddNewItem. Validation attributes
 * on InventoryLocation and PickedQty call the private rule methods, which read warehouse and
 * company settings from ParentViewModel. Case fields go to the carton-case manager through
 * GetCartonCaseManagerModel, and its results are written back and revalidated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PickOrder;
using OMS.Domain.Models.User;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.User;
using OMS.Remote.Services.Orders.PickOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.PickOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class PickOrderItemViewModel : EditItemWithCustomDataViewModel<PickOrderItemModel, PickOrderEditViewModel>,
	IOrderItemRowNumber, ISelectableItemViewModel
{
	private readonly UserService _userService;

	private readonly InventoryLocationsManager _inventoryLocationsManager;

	private readonly NavigationExplorer _navigationExplorer;

	private readonly ItemService _itemService;
	
	private readonly ViewParams _viewParams;

	private readonly MessageDialog _messageDialog;

	private readonly DynamicDictionaryService _dynamicDictionaryService;

	private readonly ICartonCaseManager _cartonCaseManager;

	private readonly PickOrderItemService _pickOrderItemService;

	/// <summary>
	/// Starts true, so a fresh row counts as the empty placeholder. While it is true,
	/// DisableValidation and DisableQtyValidation switch the row's rules off.
	/// </summary>
	private bool _isEmptyItem = true;

	/// <summary>
	/// Holds the item picker's results. SearchItemsByName replaces the whole collection on every
	/// search.
	/// </summary>
	private ObservableRangeCollection<SellingItemModel> _items;

	/// <summary>
	/// The row numbering state is written only through the explicit IOrderItemRowNumber setters;
	/// the public properties only read it.
	/// </summary>
	private int? _rowOrderNumber;
	private int? _rowOrderNumberGroupEndNumber;
	private bool _isHeader;

	/// <summary>
	/// Held only in the view model, not in the model. UpdatePickStatus recomputes it.
	/// </summary>
	private ItemPickStatus _pickStatus;

	private string _newItemName;

	private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;

	private ObservableRangeCollection<InventoryLocationDto> _locations;

	/// <summary>
	/// Changes only through SelectInternal, so every change raises Selected.
	/// </summary>
	private bool _selected;

	private int _lineNumber;

	public PickOrderItemViewModel(
		IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger,
		UserService userService,
		InventoryLocationsManager inventoryLocationsManager,
		NavigationExplorer navigationExplorer,
		ICartonCaseManager cartonCaseManager,
		ItemService itemService,
		MessageDialog messageDialog,
		CustomDictionaryService customDictionaryService,
		DynamicDictionaryService dynamicDictionaryService,
		PickOrderItemService pickOrderItemService)
		: base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
	{
		_pickOrderItemService = pickOrderItemService;
		_userService = userService;
		_inventoryLocationsManager = inventoryLocationsManager;
		_navigationExplorer = navigationExplorer;
		_cartonCaseManager = cartonCaseManager;
		_itemService = itemService;
		_messageDialog = messageDialog;
		_viewParams = viewParams;
		_dynamicDictionaryService = dynamicDictionaryService;
	}

	/// <summary>
	/// Each search handler takes the picker's filter and returns whether any results came back.
	/// </summary>
	public AsyncDelegateCommand<SearchFilterModel> SearchLocationItemsByNameCommand =>
		GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLocationItemsByNameCommand, SearchLocationItemsByName);

	public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand =>
		GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAreasByNameCommand, SearchAreasByName);

	public DelegateCommand AddNewUserCommand => GetCommand<DelegateCommand, string>(() => AddNewUserCommand, AddNewUser);

	public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
		GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand, SearchItemsByName);

	public AsyncDelegateCommand<string> AddNewItemOrderCommand => GetAsyncCommand<AsyncDelegateCommand<string>, string>(() => AddNewItemOrderCommand, AddNewItem);

	public DelegateCommand PickedQtyFocusOutCommand => GetCommand<DelegateCommand, object>(() => PickedQtyFocusOutCommand, PickedQtyFocusOut);

	public DelegateCommand ShowLotsHistoryCommand => GetCommand(() => ShowLotsHistoryCommand, ShowLotsHistory);
	public bool Selected => _selected;
	/// <summary>
	/// The interface setter goes through SelectInternal. This keeps the public Selected read-only
	/// while still raising its change notice.
	/// </summary>
	bool ISelectableItemViewModel.Selected { get => _selected; set => SelectInternal(value); }
	
	public string NewItemName { get => _newItemName; set { _newItemName = value; RaisePropertyChanged(() => NewItemName); } }

	/// <summary>
	/// A row stays new until the model has an Id. InventoryLocationIsChanged depends on this.
	/// </summary>
	public bool IsNewItem => !Model.Id.HasValue;

	public ObservableRangeCollection<InventoryLocationDto> Locations
	{
		get => _locations;
		set
		{
			_locations = value;
			RaisePropertyChanged(() => Locations);
		}
	}

	public IList<NameQtyDto> Lots => Model.Lots;

	public DateTime? ExpirationDate => Model.ExpirationDate;

	public IList<NameDto> PurchaseOrders => Model.PurchaseOrders;

	public IList<NameDto> Vendors => Model.Vendors;

	public int? RowOrderNumber => _rowOrderNumber;
	/// <summary>
	/// The interface setters raise the public property names, so bindings to the read-only
	/// properties refresh.
	/// </summary>
	int? IOrderItemRowNumber.RowOrderNumber { get => _rowOrderNumber; set { _rowOrderNumber = value; RaisePropertyChanged(() => RowOrderNumber); } }

	public int? RowOrderNumberGroupEndNumber => _rowOrderNumberGroupEndNumber;
	int? IOrderItemRowNumber.RowOrderNumberGroupEndNumber { get => _rowOrderNumberGroupEndNumber; set { _rowOrderNumberGroupEndNumber = value; RaisePropertyChanged(() => RowOrderNumberGroupEndNumber); } }

	public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }
	/// <summary>
	/// Both IsEmptyItem implementations share _isEmptyItem and raise the same notice.
	/// </summary>
	bool IOrderItemRowNumber.IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

	public bool IsHeader => _isHeader;
	bool IOrderItemRowNumber.IsHeader { get => _isHeader; set { _isHeader = value; RaisePropertyChanged(() => IsHeader); } }

	public bool LotNumberedItem => Model.SellingItem?.AdditionalInfo?.LotNumberedItem ?? false;

	public IList<NameDto> CustomerNames => Model.CustomerNames;

	/// <summary>
	/// Builds a new list on every read and keeps only the entries that are NameDto.
	/// </summary>
	public IList<NameDto> ShipOrders => Model.ShipOrders?.OfType<NameDto>().ToList();

	public IList<ShipOrderRouteDto> Routes => Model.ShipOrdersWithRoute?.ToList();

	public string ItemName => Model.SellingItem?.Name;

	public string ItemDescription => Model.SellingItem?.Description;
	public string ManufacturerPartNumber => Model.SellingItem?.ManufacturerPartNumber;

	[RequiredRuleAttribute]
	public SellingItemModel SelectedItem
	{
		get => Model.SellingItem;

		// The setter does not await SetItemAsync; Forget discards the task. The setter returns
		// before the defaults, allocation and pick status are applied.
		set => SetItemAsync(value).Forget();
	}

	public ObservableRangeCollection<SellingItemModel> Items => _items;

	public long? ImageId => Model.SellingItem?.ImageId;

	public ItemType? ItemType => Model.SellingItem?.Type;

	public string ItemSku => Model.ItemSku;

	public long? ItemId => Model.SellingItem?.Id;

	public bool IsNotReservedItem => Model.IsNotReservedItem;

	public decimal AllocatedQty
	{
		get => Model.AllocatedQty;
		set
		{
			Model.AllocatedQty = value;
			RaisePropertyChanged(() => AllocatedQty);
		}
	}

	public decimal AllocatedQtyInBaseUom => Model.AllocatedQtyInBaseUom;


	public bool IsShipped => Model.IsShipped;

	public decimal AvailableQtyInStock => Model.AvailableQtyInStock;

	/// <summary>
	/// Sets the upper bound for PickedQty in LessThanOrEqualsNumericRule. For example, allocated 5
	/// plus 3 available in stock allows up to 8.
	/// </summary>
	public decimal AvailableQtyInLocation => AllocatedQty + AvailableQtyInStock;

	public decimal InStock => Model.SellingItem?.InStock ?? 0;

	/// <summary>
	/// Rule attributes read this through IsDisableValidationProperty. Rows that cannot change,
	/// empty rows and unreserved rows skip those rules.
	/// </summary>
	public bool DisableValidation => !Model.CanChange || IsEmptyItem || IsNotReservedItem;

	/// <summary>
	/// The location rules also switch off for item types that are neither inventory nor assembly.
	/// </summary>
	public bool DisableLocationValidation => DisableValidation || !ItemType.IsInventoryOrAssembly();

	/// <summary>
	/// Like DisableValidation, but also true when the parent supports negative inventory. In that
	/// case PickedQty is not capped by AvailableQtyInLocation.
	/// </summary>
	public bool DisableQtyValidation =>
		!Model.CanChange || IsEmptyItem || IsNotReservedItem || ParentViewModel.SupportNegativeInventory;

	public bool Serialized => SelectedItem.AdditionalInfo.Trackable;

	public string StatusColor => Model.StatusColor;

	public string StatusValue => Model.StatusValue;

	public UnitOfMeasureDto SelectedUnitOfMeasure => Model.UnitOfMeasure;
	public string DefaultSetUnitOfMeasure => Model.DefaultSetUnitOfMeasure?.Abbreviation;

	public InventoryLocationDto DefaultPickLocation => Model.DefaultPickLocation;

	public bool NotFound => Model.NotFound;

	public int LineNumber { get => _lineNumber; set { _lineNumber = value; RaisePropertyChanged(() => LineNumber); } }
	
	public bool AttentionNeeded => Model.AttentionNeeded;

	public int AttentionNeededReason => Model.AttentionNeededReason;

	public string AttentionNeededMemo => Model.AttentionNeededMemo;

	/// <summary>
	/// Turns the int reason into flags and builds one label per set flag, always in the order
	/// Damaged, Substitute, Other. The labels are joined with ", " and upper-cased. None gives an
	/// empty string, and bits outside these three add nothing.
	/// </summary>
	public string AttentionNeededReasonText
	{
		get
		{
			var value = (PickOrderItemAttentionNeededReason)Model.AttentionNeededReason; 
			if (value == PickOrderItemAttentionNeededReason.None)
			{
				return string.Empty;
			}

			var flags = new List<string>();

			if (value.HasFlag(PickOrderItemAttentionNeededReason.Damaged))
			{
				flags.Add(Dictionary.l_Damaged);
			}

			if (value.HasFlag(PickOrderItemAttentionNeededReason.Substitute))
			{
				flags.Add(Dictionary.l_SubstituteReason);
			}

			if (value.HasFlag(PickOrderItemAttentionNeededReason.Other))
			{
				flags.Add(Dictionary.l_OtherReason);
			}

			return String.Join(", ", flags).ToUpperInvariant();
		}
	}

	public string AttentionNeededByUserName => Model.AttentionNeededByUserName;

	public DateTime? AttentionNeededDate => Model.AttentionNeededDate;

	public bool FinishedPicking => Model.FinishedPicking;

	/// <summary>
	/// Enabled only after a partial pick. With 10 suggested, a picked qty of 4 enables it; 0, null
	/// or 10 does not.
	/// </summary>
	public bool IsFinishedPickingEnabled =>
		Model.CanChange && PickedQty is > 0 && PickedQty < Model.SuggestedToPickQty;

	public bool Verified { get => Model.Verified; set { Model.Verified = value; RaisePropertyChanged(() => Verified); } }

	public long? VerifiedById => Model.VerifiedById;

	public string VerifiedByName => Model.VerifiedByName;

	public DateTime? VerifiedDateTime => Model.VerifiedDateTime;

	public decimal? CasedQty
	{
		get => Model.CasedQty;
		set
		{
			Model.CasedQty = value;
			RaisePropertyChanged(() => CasedQty);
		}
	}

	public ObservableCollection<UserListItemDto> Pickers => Model.Pickers;
	public bool IsHidden { get; set; }

	public long? InventoryLocationId => InventoryLocation?.Id;
	
	/// <summary>
	/// The rules run in order: required (skipped per DisableLocationValidation), enough stock, then
	/// the storage restriction. The storage rule also runs on a null value.
	/// </summary>
	[RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableLocationValidation))]
	[ActionRule(Order = 1, Action = nameof(ValidateInventoryLocation), ErrorMessage = "There is not enough stock in the selected location")]
	[ActionRule(Order = 2, Action = nameof(ValidateStorageLocation), ValidateNullValue = true, ErrorMessage = "Storage is restricted by company settings. You cannot allocate from this location. Please select a different location to pick inventory from.")]
	public InventoryLocationDto InventoryLocation
	{
		get => Model.InventoryLocation;
		set => SetProperty(() => InventoryLocation, () => Model.InventoryLocation, Model, value);
	}
	/// <summary>
	/// Not computed here. ValidateInventoryLocation returns it only when the location of a saved
	/// row has changed.
	/// </summary>
	public bool InventoryLocationIsValid { get; set; }

	public InventoryLocationDto OriginalInventoryLocation
	{
		get => Model.OriginalInventoryLocation;
		set
		{
			Model.OriginalInventoryLocation = value;
			RaisePropertyChanged(() => OriginalInventoryLocation);
		}
	}

	/// <summary>
	/// Compares ids only, so two null locations count as unchanged. Always false for a new row.
	/// </summary>
	public bool InventoryLocationIsChanged => OriginalInventoryLocation?.Id != InventoryLocation?.Id && !IsNewItem;
	public List<OrderDescriptionModel> Descriptions => Model.Descriptions;
	public string SelectedCategoriesStr => Model?.SelectedCategoriesStr;

	public List<NameDescriptionDto> SelectedCategories => Model.Categories;
	public List<BrandDto> SelectedBrands => Model.Brands;
	public ObservableCollection<OrderNoteModel> Notes => Model.Notes;
	public ObservableCollection<TagModel> Tags
	{
		get => Model.Tags;
		set
		{
			Model.Tags = value;
			RaisePropertyChanged(() => Tags);
		}
	}
	public IList<PickOrderItemPallet> Pallets => Model.Pallets;

	public decimal? OriginalPickedQty => Model.OriginalPickedQty;
	public decimal ShipOrderItemNotAvailQty => Model.ShipOrderItemNotAvailQty;
	public bool IsPartialReservedItemPart => Model.IsPartialReservedItemPart;

	public decimal SuggestedQty => Model.SuggestedToPickQty;

	[RequiredRule()]
	public decimal? Qty => Model?.Qty;

	/// <summary>
	/// PickedQty may not fall below OriginalPickedQty or below 0, and may not exceed
	/// AvailableQtyInLocation. It must also pass the shipped and company-setting checks below.
	/// </summary>
	[GreaterOrEqualsThanValueNumericRule(OppositeProperty = nameof(OriginalPickedQty),
		ComparisonType = ComparisonType.GreaterOrEqual,
		IsDisableValidationProperty = nameof(DisableValidation))]
	[LessThanOrEqualsNumericRule(OppositeProperty = nameof(AvailableQtyInLocation),
		IsDisableValidationProperty = nameof(DisableQtyValidation))]
	[NumericMinValueRule(MinValue = 0, ErrorMessage = "Value should be more than 0.",
		IsDisableValidationProperty = nameof(DisableValidation))]
	[ActionRule(Action = nameof(ValidateShippedPickedQty),
		ErrorMessage = "You cannot increase more the Allocated Qty because item was Shipped")]
	[ActionRule(Action = nameof(ValidatePickedQtyMoreThanOrderQtyByCompanySetting),
		ErrorMessage = "Qty cannot be more than Order qty")]
	public decimal? PickedQty
	{
		get => Model?.PickedQty;
		set => SetProperty(() => PickedQty, () => Model.PickedQty, Model, value);
	}

	public ItemPickStatus PickStatus
	{
		get => _pickStatus;
		set
		{
			_pickStatus = value;
			RaisePropertyChanged(() => PickStatus);
		}
	}

	public IList<ItemBarcodeDto> BarcodeList => Model?.BarcodeList;
	public bool SkipPickedQtyFocusOutValidation { get; set; }

	public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas
	{
		get => _dynamicDictionaryAreas;
		set
		{
			_dynamicDictionaryAreas = value;
			RaisePropertyChanged(() => DynamicDictionaryAreas);
		}
	}

	public NameDescriptionDto SelectedArea { get => Model.DynamicDictionaryArea; set { Model.DynamicDictionaryArea = value; RaisePropertyChanged(() => SelectedArea); } }

	public void SelectInternal(bool value)
	{
		_selected = value;
		RaisePropertyChanged(() => Selected);
	}

	/// <summary>
	/// Writes the four packing fields straight to the model and leaves notification to
	/// RevalidateCases.
	/// </summary>
	public void UpdatePackingInfo(decimal? qtyCasePack, decimal? casePack, decimal? casePerPallet, decimal? numberOfPallets)
	{
		Model.QtyCasePack = qtyCasePack;
		Model.CasePack = casePack;
		Model.CasePerPallet = casePerPallet;
		Model.NumberOfPallets = numberOfPallets;

		RevalidateCases();
	}

	/// <summary>
	/// With no unit of measure the cased qty equals the picked qty. Otherwise it is scaled by the
	/// unit's Coef, so 3 picked with Coef 12 gives 36. A null PickedQty leaves CasedQty as it was.
	/// </summary>
	public void UpdateCaseQty()
	{
		if (PickedQty.HasValue && SelectedUnitOfMeasure == null)
		{
			CasedQty = PickedQty.Value;
		}

		if (PickedQty.HasValue && SelectedUnitOfMeasure != null)
		{
			CasedQty = PickedQty.Value * SelectedUnitOfMeasure.Coef;
		}
	}

	/// <summary>
	/// Drops the pickers whose Id is in the delete list, appends the additions and keeps the first
	/// entry for each Id. Pickers {1,2}, delete {2}, add {1,3} gives {1,3}, keeping the existing
	/// picker 1. The collection is replaced, not changed in place, so Pickers is raised.
	/// </summary>
	public void SetPickersInternal(
		IList<UserListItemDto> pickersToAdd,
		IList<UserListItemDto> pickersToDelete)
	{
		var newPickers = Pickers
			.Where(picker => pickersToDelete.All(toDelete => toDelete.Id != picker.Id))
			.Concat(pickersToAdd)
			.DistinctBy(x => x.Id);
		
		Model.Pickers = new ObservableCollection<UserListItemDto>(newPickers);
		
		RaisePropertyChanged(() => Pickers);
	}

	private async Task<bool> SearchLocationItemsByName(SearchFilterModel filter)
	{
		// For reserved rows the search asks for locations with at least the allocated qty in
		// stock. Unreserved rows pass no minimum.
		decimal? allocatedQty = null;

		if (!IsNotReservedItem)
		{
			allocatedQty = AllocatedQty;
		}

		var excludeIds = new List<long>();
		// The row's original location is left out of the results.
		if (Model.OriginalInventoryLocation?.Id != null) excludeIds.Add(Model.OriginalInventoryLocation.Id.Value);

		var inventoryLocations = await _inventoryLocationsManager.SearchForReceive(
			filter: filter,
			itemId: Model.SellingItem.Id,
			unitOfMeasureId: SelectedUnitOfMeasure?.Id,
			warehouseId: ParentViewModel.Warehouse?.Id,
			minAvailableInStockQty: allocatedQty,
			excludeLocationIds: excludeIds,
			excludeStorageLocations: !ParentViewModel.CanReserveFromStorageLocations);

		// If the current location is in this page, the model takes that instance, so its figures
		// come from the latest search.
		if (this.InventoryLocation?.Id != null &&
		    inventoryLocations.Any(x => x.Id == this.InventoryLocation.Id))
		{
			Model.InventoryLocation = inventoryLocations.FirstOrDefault(x => x.Id == this.InventoryLocation.Id);
			RaisePropertyChanged(() => this.InventoryLocation);
		}
		
		// Skip 0 is a first page, so the list is replaced. Later pages are appended.
		if (filter.Skip == 0)
		{
			if (IsNotReservedItem)
			{
				// Unreserved rows get a "Use Stock" entry, flagged IsUseFromStock, at the top of
				// the first page.
				inventoryLocations.Insert(0,
					new InventoryLocationDto
					{
						Name = $"Use Stock", IsUseFromStock = true, LocationType = InventoryLocationType.Scrapped
					});
			}

			Locations = new ObservableRangeCollection<InventoryLocationDto>(inventoryLocations);
		}
		else
		{
			Locations.AddRange(inventoryLocations);
		}

		// The "Use Stock" entry is inserted into this same list. An unreserved first page
		// therefore returns true even when the search found nothing.
		return inventoryLocations.Any();
	}


	/// <summary>
	/// Opens the user editor with no Id and the typed text as the search value. Only an Employee
	/// result is added, at the top of the parent's Users and to this row's pickers. A cancelled
	/// dialog or another user type adds nothing.
	/// </summary>
	private void AddNewUser(string name)
	{
		this.Wait(true);

		ViewParams["Id"] = null;
		ViewParams["AddNewSearch"] = name;
		
		var newPicker = _navigationExplorer.ShowUserEditDialog().GetOutputResult<UserModel>();

		if (newPicker != null)
		{
			if (newPicker.Type == UserType.Employee)
			{
				var user = new UserListItemDto
				{
					Id = newPicker.Id, Name = newPicker.Name, Email = newPicker.Email
				};

				ParentViewModel.Users.Insert(0, user);

				Pickers.Add(user);
			}
		}

		this.Wait(false);
	}


	/// <summary>
	/// The checks run in this order: NotFound wins, then a null or non-positive qty gives
	/// NotStarted. Otherwise the qty is compared with the suggested qty. With 10 suggested: 12
	/// gives OverPicked, 6 gives Short if picking is finished or PartiallyPicked if not, and 10
	/// gives Green.
	/// </summary>
	private void UpdatePickStatus()
	{
		if (NotFound)
		{
			PickStatus = ItemPickStatus.NotFound;
			return;
		}

		if (PickedQty == null || PickedQty <= 0)
		{
			PickStatus = ItemPickStatus.NotStarted;
			return;
		}

		var orderQty = Model.SuggestedToPickQty;
		if (PickedQty > orderQty)
		{
			PickStatus = ItemPickStatus.OverPicked;
			return;
		}

		if (PickedQty < orderQty)
		{
			PickStatus = FinishedPicking ? ItemPickStatus.Short : ItemPickStatus.PartiallyPicked;
			return;
		}

		PickStatus = ItemPickStatus.Green;
	}


	/// <summary>
	/// Passes when there is no location, the row is unreserved, the item is not inventory or
	/// assembly, or the location is unchanged. Only a changed location on a saved row depends on
	/// InventoryLocationIsValid.
	/// </summary>
	private bool ValidateInventoryLocation()
	{
		if (InventoryLocation?.Id == null)
		{
			return true;
		}

		if (IsNotReservedItem)
		{
			return true;
		}

		if (!ItemType.IsInventoryOrAssembly())
		{
			return true;
		}

		if (!InventoryLocationIsChanged)
		{
			return true;
		}

		return InventoryLocationIsValid;
	}

	/// <summary>
	/// A storage location fails only when the company settings do not allow allocating from storage.
	/// </summary>
	private bool ValidateStorageLocation()
	{
		// The attribute sets ValidateNullValue, so a null location reaches this method and must
		// pass here. Without a parent, or when the parent allows storage reservations, any
		// location passes.
		if (InventoryLocation == null || ParentViewModel == null || ParentViewModel.CanReserveFromStorageLocations)
		{
			return true;
		}

		return InventoryLocation.LocationType != InventoryLocationType.Storage;
	}

	public virtual async Task<bool> SetItemAsync(SellingItemModel value)
	{
		// The previous item's allocation is released before the model switches to the new item.
		await RemoveAllocationToLocation();

		// True when a real item was chosen, not when the row itself is new. A null value clears
		// the row.
		var isNew = value != null;

		if (isNew)
		{
			Model.ItemSku = value.SKUNumber;
		}

		// A null value is replaced by an empty SellingItemModel, so Model.SellingItem is never
		// null afterwards.
		SetProperty(() => SelectedItem, () => Model.SellingItem, Model, value ?? new SellingItemModel());

		// Descriptions, notes and tags from the previous item are dropped. TryCreateDescriptions
		// and TryCreateNotes rebuild them below.
		Model.Descriptions = new List<OrderDescriptionModel>();
		Model.Notes = new ObservableCollection<OrderNoteModel>();
		Model.Tags = new ObservableCollection<TagModel>();
		
		if (isNew)
		{
			Model.StatusColor = value.StatusColor;
			Model.StatusValue = value.StatusValue;
			// LoadInventoryLocation searches with Model.SellingItem.Id, so it must run after
			// SellingItem is set above. Without a default location the row has no location.
			Model.InventoryLocation = value.AdditionalInfo?.DefaultLocation == null ? null : await LoadInventoryLocation(value.AdditionalInfo.DefaultLocation);
			Model.UnitOfMeasure = value.UnitOfMeasure;
			Model.DefaultPickLocation = value.AdditionalInfo?.DefaultLocation;
			Model.DefaultSetUnitOfMeasure = value.UnitOfMeasure;
			
			if (value.AdditionalInfo != null)
			{
				if (!value.AdditionalInfo.Trackable)
				{
					Model.BarcodeList = value.BarcodeList;
					// Each barcode of a non-trackable item takes the row's case pack and unit. Its
					// own scanned qty is found again in the same list, and a null or non-positive
					// value becomes 0.
					foreach (var itemBarcodeDto in value.BarcodeList)
					{
						itemBarcodeDto.QtyCasePack = Model.CasePack;
						itemBarcodeDto.UnitOfMeasureId = Model.UnitOfMeasure?.Id;
						itemBarcodeDto.UnitOfMeasureName = Model.UnitOfMeasure?.Name;
						var scannedQty = Model.BarcodeList.FirstOrDefault(x => x.Id == itemBarcodeDto.Id)?.ScannedQty;
						itemBarcodeDto.ScannedQty = scannedQty > 0 ? scannedQty : 0;
					}
				}
			}
		}

		// The edit state and the descriptions and notes are set before the change notices, so
		// bindings see the final values.
		await UpdateEditStateFromParent();
		TryCreateDescriptions();
		TryCreateNotes();
		RaisePropertyChanged(() => SelectedItem);
		RaisePropertyChanged(() => ItemId);
		RaisePropertyChanged(() => ItemName);
		RaisePropertyChanged(() => ItemDescription);
		RaisePropertyChanged(() => ManufacturerPartNumber);
		RaisePropertyChanged(() => ImageId);
		RaisePropertyChanged(() => SelectedUnitOfMeasure);
		RaisePropertyChanged(() => StatusValue);
		RaisePropertyChanged(() => StatusColor);
		RaisePropertyChanged(() => CasedQty);
		RaisePropertyChanged(() => InventoryLocation);
		RaisePropertyChanged(() => ItemType);
		RaisePropertyChanged(() => DefaultPickLocation);
		RaisePropertyChanged(() => DefaultSetUnitOfMeasure);
		RaisePropertyChanged(() => Descriptions);
		RaisePropertyChanged(() => SelectedCategoriesStr);
		RaisePropertyChanged(() => SelectedCategories);
		RaisePropertyChanged(() => SelectedBrands);
		RaisePropertyChanged(() => Notes);

		if (isNew)
		{
			// Allocation is tried only when a location was resolved. A failed result runs the
			// InventoryLocation rules, and the change notification is shown in any case.
			var tryAllocateResult = Model.InventoryLocation != null ? await TryAllocateToLocation() : null;
			var allocationFailed = tryAllocateResult is { Success: false };
			if (allocationFailed)
			{
				this.Validate(() => InventoryLocation);
			}
			ShowLocationChangedNotification();

			AddCompanyDefaultCasePackIfNeeded();
			
			// When an item has case barcodes but pallet data is missing, packing comes from its
			// Case-purpose barcodes. The first one gives a case pack of Qty times Conversion, and
			// the scanned qty of all of them is summed. With Qty 6 and Conversion 2 the case pack
			// is 12, and 24 plus 12 scanned gives 36 / 12 = 3 pallets at 1 case per pallet.
			if (((SelectedItem?.AdditionalInfo?.HasCaseBarcodes == true) && (CasePerPallet == null || NumberOfPallets == null)))
			{
				var barcodes = BarcodeList?.Where(b => b.PurposeType == ItemBarcodePurposeType.Case).ToList();
				if (barcodes != null && barcodes.Any())
				{
					decimal totalQty = 0;
					var caseBarcode = barcodes.First();
					
					foreach (var barcode in barcodes)
					{
						totalQty += barcode.ScannedQty ?? 0;
					}
				
					var caseBarcodeConvertedQty = caseBarcode.Qty * caseBarcode.Conversion;
					
					Model.CasePack = caseBarcodeConvertedQty;
					Model.NumberOfPallets = (totalQty / caseBarcodeConvertedQty) ?? 0;
					Model.CasePerPallet = 1;
				}
			}
			
			// A default carton CBM rule is added only for non-trackable items with selling carton
			// rules whose case data is still incomplete.
			if (SelectedItem?.AdditionalInfo?.Trackable == false)
			{
				if ((Model.CasePack == null || Model.NumberOfPallets == null || Model.CasePerPallet == null)
				    && SelectedItem?.AdditionalInfo?.HasSellingCartonCBMRules == true)
				{
					AddDefaultCartonCBMRuleIfExists(value.Id.Value, ParentViewModel.UseCases);
				}
			}
			
			// Qty is recalculated only when the parent allows it and all three case fields are
			// set. A failure returns false before the pick status is set and before the parent's
			// AddNewItem is called.
			if (ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated == false && 
			    Model.CasePack != null && Model.NumberOfPallets != null && Model.CasePerPallet != null)
			{
				var tryRecalculateResult = await TryRecalculateQty();
				var recalculateFailed = tryRecalculateResult is { Success: false };
				if (recalculateFailed)
				{
					return false;
				}
			}

			UpdatePickStatus();

			RaisePropertyChanged(() => PickStatus);

			ParentViewModel.AddNewItem();
		}

		// Also returns true when the item was cleared to an empty one.
		return true;
	}

	/// <summary>
	/// Finds one location by the given location's name, scoped like SearchLocationItemsByName to
	/// the item, unit, warehouse and storage setting. Returns null when nothing matches. Needs
	/// Model.SellingItem to be set.
	/// </summary>
	public async Task<InventoryLocationDto> LoadInventoryLocation(InventoryLocationDto location)
	{
		var searchFilter = new SearchFilterModel() { Take = 1, Search = location.Name };
		
		var result = (await _inventoryLocationsManager.SearchForReceive(
			searchFilter,
			Model.SellingItem.Id,
			SelectedUnitOfMeasure?.Id,
			ParentViewModel.Warehouse?.Id,
			null,
			new List<long>
			{
				location.Id ?? 0
			}, excludeStorageLocations: !ParentViewModel.CanReserveFromStorageLocations)).FirstOrDefault();

		return result;
	}

	public async Task<bool> SearchItemsByName(SearchFilterModel filter)
	{
		// The search is scoped to the parent's warehouse with the atShipping and onlyShipped flags
		// on.
		var items = await _itemService.SearchInventoryItemsWithSerial(filter, ParentViewModel.Warehouse?.Id, atShipping:true, onlyShipped: true);
		_items = new ObservableRangeCollection<SellingItemModel>(items);
		RaisePropertyChanged(() => Items);
		return items.Any();
	}
	/// <summary>
	/// Creates a sellable and purchasable inventory item with the typed name. Assigning it to
	/// SelectedItem runs SetItemAsync without waiting. If the result is not a SellingItemModel, the
	/// cast gives null and the row is cleared. Always returns true.
	/// </summary>
	private async Task<bool> AddNewItem(string value)
	{
		var item = await _itemService.CreateAsync(new ItemCreateParams
		{
			Name = value,
			CanBeSold = true,
			CanBePurchased = true,
			CanBeAssembled = false,
			IncomeAccount = null,
			CogsAccount = null,
			ItemCategory = null,
			ItemPriceLevels = null,
			LowStockValue = null,
			LowStockValueUnit = null,
			MultipleSalesUnits = false,
			MultiplePurchaseUnits = false,
			PurchaseOrderDescription = null,
			SalesReceiptDescription = null,
			Quantity = null,
			IncomeZone = null,
			Type = OMS.Shared.Common.Enums.Item.ItemType.InventoryItem,
			UnitOfMeasures = new List<ItemUnitOfMeasureDto>(),
			CanChangeItemType = false
		});

		SelectedItem = item as SellingItemModel;
		
		return true;
	}

	private void PickedQtyFocusOut(object isFocused)
	{
		// The flag makes focus-out calls alternate. A call that finds it set only clears it.
		// Otherwise it sets the flag and runs the check, so the next call is skipped unless other
		// code clears the flag first.
		if (SkipPickedQtyFocusOutValidation)
		{
			SkipPickedQtyFocusOutValidation = false;
			return;
		}

		SkipPickedQtyFocusOutValidation = true;
		
		if (PickedQty > AllocatedQty)
		{
			// The warning shows only when the picked qty exceeds the allocated qty and the same
			// item is on more than one non-empty row of the parent.
			if (ParentViewModel.Items.Where(x => x.IsEmptyItem == false).Count(x => x.SelectedItem?.Id == SelectedItem?.Id) > 1)
			{
				_messageDialog.Show(
				   "You can not pick more than the pick qty, but you have the same item on the pick order. Do you want to split the over-pick qty to the other lines?",
				   MessageType.Warning, MessageBoxButton.YesNo);			
			}
		}
	}
	
	public void TryCreateDescriptions()
	{
		// Descriptions are built from the selected item's texts only when an item is selected, but
		// the change notice is raised every time.
		if (SelectedItem != null)
		{
			Model.TryInitOrderDescriptions(BusinessObjectType.PickOrderItem, Model.SellingItem.Description, Model.SellingItem.SecondaryDescription, Model.SellingItem.DefaultDescriptionType);
		}
		this.RaisePropertyChanged(nameof(Descriptions));
	}
	
	private void TryCreateNotes()
	{
		Model.TryInitOrderNotes(BusinessObjectType.PickOrderItem, SelectedItem?.InternalNote);
		this.RaisePropertyChanged(nameof(Notes));
	}

	/// <summary>
	/// Enforced only on changeable rows of shipped items while the pick order is NotStarted. Then
	/// the picked qty cannot exceed the allocated qty, so allocated 5 with picked 6 fails. A null
	/// picked qty or a missing parent passes.
	/// </summary>
	private bool ValidateShippedPickedQty()
	{
		if (ParentViewModel?.Model is null)
		{
			return true;
		}

		if (!Model.CanChange)
		{
			return true;
		}

		if (IsShipped == false)
		{
			return true;
		}

		if (PickedQty == null)
		{
			return true;
		}

		if (ParentViewModel.Model.Status != PickOrderStatus.NotStarted)
		{
			return true;
		}

		return AllocatedQty >= PickedQty;
	}

	/// <summary>
	/// Skipped when the parent or model is missing, the row cannot change, over-picking is allowed,
	/// the qty is null or the order has started. Otherwise the cap depends on how the row is
	/// reserved, as below.
	/// </summary>
	private bool ValidatePickedQtyMoreThanOrderQtyByCompanySetting()
	{
		if (ParentViewModel?.Model is null)
		{
			return true;
		}

		if (!Model.CanChange)
		{
			return true;
		}

		if (ParentViewModel.PickOrderAllowPickMoreThanOrderQty)
		{
			return true;
		}

		if (!PickedQty.HasValue)
		{
			return true;
		}
		
		if (ParentViewModel.Model.Status != PickOrderStatus.NotStarted)
		{
			return true;
		}
 
		// A partly reserved part of an unreserved row is capped by the ship order item's
		// not-available qty.
		if (IsPartialReservedItemPart && IsNotReservedItem)
		{
			return ShipOrderItemNotAvailQty >= PickedQty;
		}
		
		if (IsNotReservedItem)
		{
			return Qty >= PickedQty;
		}

		// Purchase-order flow rows are capped by the ordered qty and by stock. With Qty 10, 4
		// allocated and 6 available, a picked qty of 9 passes and 11 fails.
		if (Model.IsPoFlowItem)
		{
			if (Qty < PickedQty)
			{
				return false;
			}

			return AllocatedQty + AvailableQtyInStock >= PickedQty;
		}

		// All other reserved rows are capped by the allocated qty.
		return AllocatedQty >= PickedQty;
	}

	private async Task<bool> SearchAreasByName(SearchFilterModel filter)
	{
		// Area entries map to NameDescriptionDto with Value as Name. The result list replaces
		// DynamicDictionaryAreas.
		var tempList =
			(await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
				{Name = filter.Search, DictionaryType = DynamicDictionaryType.Area}))
			.Select(x => new NameDescriptionDto
			{
				Id = x.Id,
				Name = x.Value,
				Description = x.Description
			}).ToArray();

		var searchResult = tempList?.ToList();
		DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(searchResult);
		return tempList?.Any() ?? false;
	}

	public DelegateCommand OpenCartonCBMSelectorCommand =>
		GetCommand(() => OpenCartonCBMSelectorCommand, OpenCartonCBMSelector);

	/// <summary>
	/// Needs a saved item with selling carton rules, validation switched on and a parent that uses
	/// cases.
	/// </summary>
	public bool CanSelectCartonCBMRule
	{
		get
		{
			if (SelectedItem?.Id != null)
			{
				if ((SelectedItem?.AdditionalInfo?.HasSellingCartonCBMRules ?? false) && !DisableValidation)
				{
					return ParentViewModel?.UseCases ?? false;
				}
			}

			return false;
		}
	}

	public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased ?? false;

	/// <summary>
	/// Flags a fractional case pack. 2.5 warns and 3 does not; null never warns.
	/// </summary>
	public bool WarningsCasePack
	{
		get
		{
			if (CasePack.HasValue)
			{
				return Math.Round(CasePack.Value) != CasePack.Value;
			}

			return false;
		}
	}

	/// <summary>
	/// Flags a fractional pallet count in the same way.
	/// </summary>
	public bool WarningsPallet
	{
		get
		{
			if (NumberOfPallets.HasValue)
			{
				return (Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value);
			}

			return false;
		}
	}

	public CartonCBMRuleDto SelectedCartonCBMRule
	{
		get => Model.CartonCBMRule;
		set
		{
			Model.CartonCBMRule = value;
			RaisePropertyChanged(() => SelectedCartonCBMRule);
		}
	}

	public bool ScannedQtyIsValid { get; set; }

	public decimal? ScannedQty
	{
		// Reads 0 when the model holds null, though the setter stores null as given.
		get => Model.ScannedQty ?? 0;
		set
		{
			Model.ScannedQty = value;
			RaisePropertyChanged(() => ScannedQty);
		}
	}

	/// <summary>
	/// Serialized items need a scanned qty equal to the picked qty. Because ScannedQty reads 0 for
	/// null, a null picked qty fails. Non-serialized items always pass.
	/// </summary>
	public bool SerializedItemScanned => Serialized ? ScannedQty == PickedQty : true;

	public virtual decimal? QtyCasePack
	{
		get => Model.QtyCasePack;
		set
		{
			Model.QtyCasePack = value;
			RaisePropertyChanged(() => QtyCasePack);
		}
	}

	public virtual decimal? CasePack => Model.CasePack;

	public decimal? CasePerPallet => Model.CasePerPallet;

	public decimal? NumberOfPallets => Model.NumberOfPallets;

	/// <summary>
	/// The manager rounds the current case data, and the result overwrites the picked qty and
	/// packing fields.
	/// </summary>
	public void Roundup()
	{
		var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
		ApplyCartonCaseManagerResult(result);
	}

	/// <summary>
	/// Validates each case field first, then raises it, then refreshes the parent's command states
	/// so they follow the new validity.
	/// </summary>
	private void RevalidateCases()
	{
		this.Validate(() => QtyCasePack);
		this.Validate(() => CasePack);
		this.Validate(() => CasePerPallet);
		this.Validate(() => NumberOfPallets);
		RaisePropertyChanged(() => QtyCasePack);
		RaisePropertyChanged(() => CasePack);
		RaisePropertyChanged(() => CasePerPallet);
		RaisePropertyChanged(() => NumberOfPallets);

		ParentViewModel?.RaiseCanExecuteChanged();
	}

	/// <summary>
	/// Sends the item id and the SellingCarton rule type to the selector through ViewParams. A null
	/// result leaves the current rule.
	/// </summary>
	private void OpenCartonCBMSelector()
	{
		if (SelectedItem?.Id == null)
		{
			return;
		}

		ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
		{
			ItemId = SelectedItem.Id.Value,
			RuleType = CartonCBMRuleType.SellingCarton
		};
		
		var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog()
			.GetOutputResult<CartonCBMRuleDto>();

		if (result != null)
		{
			SelectedCartonCBMRule = result;
		}
	}

	public void CalculateCasesByQty()
	{
		// Passes the parent's DoNotRecalculateQtyAfterUnitPerCaseUpdated setting through. The
		// manager's case figures overwrite the model, then the warnings and validation refresh.
		var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), doNotCalculateOrderQty: ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);

		Model.CasePack = result.CasePack;
		Model.QtyCasePack = result.QtyCasePack;
		Model.CasePerPallet = result.CasePerPallet;
		Model.NumberOfPallets = result.NumberOfPallets;

		RaisePropertyChanged(() => WarningsCasePack);
		RaisePropertyChanged(() => WarningsPallet);
		RevalidateCases();
	}

	/// <summary>
	/// Compares the scanned qty with the ordered Qty, not the picked qty. IsFullyScanned only
	/// returns this stored result, so CheckScannedQty must run first.
	/// </summary>
	public void CheckScannedQty()
	{
		ScannedQtyIsValid = ScannedQty == Qty;
		RaisePropertyChanged(() => ScannedQtyIsValid);
	}

	public bool IsFullyScanned()
	{
		return ScannedQtyIsValid;
	}

	/// <summary>
	/// The manager's Qty is this row's PickedQty. Case units are cast to IUnitOfMeasure, and null
	/// stays null.
	/// </summary>
	private CartonCaseManagerModel GetCartonCaseManagerModel()
	{
		var model = new CartonCaseManagerModel
		{
			QtyCasePack = Model.QtyCasePack,
			CasePack = Model.CasePack,
			Qty = PickedQty,
			CasePerPallet = Model.CasePerPallet,
			NumberOfPallets = Model.NumberOfPallets,
			UnitOfMeasure = SelectedUnitOfMeasure,
			CartonCbmRule = SelectedCartonCBMRule
		};

		model.CaseUnitOfMeasures = Model.CaseUnitOfMeasures?.Cast<IUnitOfMeasure>().ToList();

		return model;
	}

	/// <summary>
	/// The picked qty is taken from the result and validated before the packing fields change.
	/// QtyCasePack is cleared on the model and then set through its property, which raises its
	/// notice. CasePack is not written here.
	/// </summary>
	private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
	{
		Model.PickedQty = result.OrderItemQty;
		this.Validate(() => PickedQty);
		this.RaisePropertyChanged(nameof(PickedQty));
		Model.QtyCasePack = null;
		Model.CasePerPallet = result.CasePerPallet;
		Model.NumberOfPallets = result.NumberOfPallets;
		QtyCasePack = result.QtyCasePack;
		RevalidateCases();
	}
}
