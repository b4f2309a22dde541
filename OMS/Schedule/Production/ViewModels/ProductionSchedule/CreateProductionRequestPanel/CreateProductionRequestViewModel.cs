/*
 * Edit view model for one row of a production-request panel, where the user picks a selling item,
 * a request action, a unit of measure and a quantity, plus source and target warehouses for
 * transfer requests. Search commands load pages from the item, work order, warehouse, pallet and
 * unit-of-measure services into observable lists: the first page replaces a list and later pages
 * append to it. Picking an item goes through SetItemAsync, which rebuilds the offered actions and
 * takes the row out of its blank state. For a user pick it also sets a default action and unit,
 * and suggests a quantity from safety stock. The row reaches its parent panel through a weak
 * reference to report selection changes, ask for a new blank row and refresh the panel's commands.
 * Changing the unit converts the quantity in the background.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Domain.Base.Interfaces;
using OMS.Core.Base.Security;
using System.Windows;
using OMS.Models.Shared.Item;
using OMS.Core.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Schedule;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.ViewModels.Core;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Filter.Item;
using OMS.Models.Shared.Item.Item;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Schedule.Production.ViewModels.ProductionSchedule.CreateProductionRequestPanel
{
	public partial class CreateProductionRequestViewModel : EditViewModel<ProductionRequestModel>, IBaseSelectableListItemModel, IIdModel
	{
		/// <summary>
		/// Starts true, so a new row is a blank placeholder; only TrySetNotEmpty changes it, and
		/// nothing here sets it back to true.
		/// </summary>
		private bool _isEmptyItem = true;
		private readonly INavigationExplorer _navigationExplorer;
		private readonly ItemService _itemService;
		private readonly WorkOrderService _workOrderService;
		private readonly WarehouseService _warehouseService;
		private readonly PalletService _palletService;
		private readonly SecurityManager _securityManager;
		private readonly UnitOfMeasureManager _unitOfMeasureManager;
		private readonly MessageDialog _messageDialog;

		/// <summary>
		/// Held weakly so the row does not keep the panel alive; ParentViewModel yields null when
		/// it was never set or has been collected, so callers guard each use.
		/// </summary>
		private WeakReferenceEx<CreateProductionRequestPanelViewModel> _parentViewModel;
		private ObservableRangeCollection<SellingItemModel> _items;
		private ObservableRangeCollection<NameDto> _workOrderTemplates;
		private IList<AssemblyAction> _actions;
		private ObservableRangeCollection<NameDto> _warehouses;
		private ObservableRangeCollection<PalletListDto> _pallets;
		private bool _selected;
		private ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto> _unitOfMeasures;
		/// <summary>
		/// Unit held before the last change; it is the source unit for ConvertQtyAsync.
		/// </summary>
		private OMS.UnitOfMeasure.Models.UnitOfMeasureDto _oldUnitOfMeasure;
		private decimal? _availableStock;
		private decimal? _safetyStock;
		private string _palletSearchQuery;

		public CreateProductionRequestViewModel(
			IValidationManager validationManager,
			ViewParams viewParams,
			NavigationManager navigationManager,
			Messenger messenger,
			INavigationExplorer navigationExplorer,
			ItemService itemService,
			WorkOrderService workOrderService,
			WarehouseService warehouseService,
			PalletService palletService,
			SecurityManager securityManager,
			UnitOfMeasureManager unitOfMeasureManager,
			MessageDialog messageDialog)
			: base(validationManager, viewParams, navigationManager, messenger)
		{
			_navigationExplorer = navigationExplorer;
			_itemService = itemService;
			_workOrderService = workOrderService;
			_warehouseService = warehouseService;
			_palletService = palletService;
			_securityManager = securityManager;
			_unitOfMeasureManager = unitOfMeasureManager;
			_messageDialog = messageDialog;
		}

		public DelegateCommand AddNewItemCommand =>
			GetCommand<DelegateCommand, string>(() => AddNewItemCommand, AddNewItem);

		/// <summary>
		/// Each search handler gets the view's SearchFilterModel and returns true only when the
		/// requested page held any entities.
		/// </summary>
		public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand =>
			GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchItemsByNameCommand,
				SearchItemsByNameAsync);

		public AsyncDelegateCommand<SearchFilterModel> SearchWorkOrderTemplatesCommand =>
			GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWorkOrderTemplatesCommand, SearchWorkOrderTemplates);

		public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand =>
			GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehouseByNameCommand, SearchWarehouses);

		public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfMeasureCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchUnitsOfMeasureCommand, SearchUnitsOfmeasure);

		public AsyncDelegateCommand<SearchFilterModel> SearchPalletsCommand =>
			GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchPalletsCommand, SearchPalletsAsync);

		public CreateProductionRequestPanelViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<CreateProductionRequestPanelViewModel>(value);
		}

		public bool IsEmptyItem => _isEmptyItem;

		/// <summary>
		/// SetSelection updates the flag without calling back; the setter additionally tells the
		/// parent to re-read the selection.
		/// </summary>
		public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

		public void SetSelection(bool isSelected)
		{
			_selected = isSelected;
			RaisePropertyChanged(() => Selected);
		}

		[RequiredRule]
		public SellingItemModel SelectedItem
		{
			get => Model.Item;
			// Runs SetItemAsync without awaiting it, so the default action, unit and stock-based
			// quantity can arrive after the setter has returned.
			set => SetItemAsync(value, true).Forget();
		}

		public string Description => Model.Description;

		[RequiredRule]
		[NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
		public decimal? Qty { get => Model.Qty; set => SetQty(value); }

		public decimal? SafetyStock { get => _safetyStock; set { _safetyStock = value; RaisePropertyChanged(() => SafetyStock); } }

		public decimal? AvailableStock { get => _availableStock; set { _availableStock = value; RaisePropertyChanged(() => AvailableStock); } }

		public ObservableRangeCollection<SellingItemModel> Items { get => _items; set { _items = value; RaisePropertyChanged(() => Items); } }

		public NameDto WorkOrderTemplate => Model.WorkOrderTemplate;

		public ObservableRangeCollection<NameDto> WorkOrderTemplates { get => _workOrderTemplates; set { _workOrderTemplates = value; RaisePropertyChanged(() => WorkOrderTemplates); } }

		public AssemblyAction Action { get => Model.Action; set { Model.Action = value; RaisePropertyChanged(() => Action); } }
		public IList<AssemblyAction> Actions => _actions;
		public bool FromProductionLineRequest { get; set; }

		/// <summary>
		/// Switches the warehouse rules below on or off; SetAction raises its change, while the
		/// Action setter alone does not.
		/// </summary>
		public bool IsTransferOrderRequest => Action == AssemblyAction.CreateTORequest;

		/// <summary>
		/// ValidateWarehouseTo is bound by name through the rule's Action string.
		/// </summary>
		[RequiredRule(IsEnableValidationProperty = nameof(IsTransferOrderRequest))]
		[ActionRule(Action = "ValidateWarehouseTo", IsEnableValidationProperty = nameof(IsTransferOrderRequest), ErrorMessage = "Ship To store should not be the same as From store")]
		public NameDto Warehouse { get => Model.Warehouse; set => SetWarehouseTo(value); }

		[RequiredRule(IsEnableValidationProperty = nameof(IsTransferOrderRequest))]
		public NameDto WarehouseFrom { get => Model.WarehouseFrom; set => SetProperty(() => WarehouseFrom, () => Model.WarehouseFrom, Model, value); }

		public ObservableRangeCollection<NameDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

		public ObservableRangeCollection<PalletListDto> Pallets { get => _pallets; set { _pallets = value; RaisePropertyChanged(() => Pallets); } }

		public PalletListDto Pallet => Model.Pallet;

		public string PalletSearchQuery => _palletSearchQuery;

		public ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto> UnitOfMeasures { get => _unitOfMeasures; set { _unitOfMeasures = value; RaisePropertyChanged(() => UnitOfMeasures); } }

		public OMS.UnitOfMeasure.Models.UnitOfMeasureDto SelectedUnitOfMeasure
		{
			get => Model.UnitOfMeasure;
			set
			{
				// The quantity is converted from the old unit to the new one (ConvertQtyAsync).
				_oldUnitOfMeasure = Model.UnitOfMeasure;
				Model.UnitOfMeasure = value;
				RaisePropertyChanged(() => SelectedUnitOfMeasure);
				// Not awaited; when the conversion finishes, the new value goes through the Qty
				// setter and so through SetQty.
				ConvertQtyAsync(_oldUnitOfMeasure, value).Forget();
			}
		}

		public override async Task Initialize()
		{
			await InitializeInternal();
		}

		public void SetQty(decimal? qty)
		{
			SetProperty(() => Qty, () => Model.Qty, Model, qty);
			// A quantity alone, with no item yet, is enough to take the row out of its blank
			// state.
			TrySetNotEmpty();
		}

		public void SetWarehouseTo(NameDto warehouse)
		{
			SetProperty(() => Warehouse, () => Model.Warehouse, Model, warehouse);

			// The parent's commands depend on this row's target warehouse, so they are
			// re-evaluated after each change while ParentViewModel is still alive.
			ParentViewModel?.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The unit type sent depends on the current Action, so the same text can return different
		/// results under another action; AdditionalInfo is loaded because InitDefaultAction and the
		/// unit search read it.
		/// </summary>
		private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
		{
			var entities = await _itemService.Search(new SellingItemFilter(filter.Search, filter.Skip, filter.Take)
			{
				UomType = Action.ConvertRequestActionToUomType(),
				IncludeAssemblyItems = true,
				LoadAdditionalInfo = true
			});

			// Paging rule shared by all searches here: Skip 0 with Take 20 builds a fresh list of
			// up to 20, then Skip 20 appends the next page to that list.
			if (filter.Skip == 0)
			{
				Items = new ObservableRangeCollection<SellingItemModel>(entities);
			}
			else
			{
				Items.AddRange(entities);
			}

			return entities.Any();
		}

		/// <summary>
		/// Order matters: a production-line panel wins whenever that action is offered. Otherwise a
		/// non-service item takes the first offered action, which is Manual because InitActions
		/// never removes it. A service item gets Fast or OrderEntry depending on its
		/// FastProductionFlow flag.
		/// </summary>
		private void InitDefaultAction()
		{
			if (ParentViewModel != null && ParentViewModel.ProductionLine &&
				Actions.Contains(AssemblyAction.CreateProductionLineRequest))
			{
				Action = AssemblyAction.CreateProductionLineRequest;
				return;
			}

			if (SelectedItem.Type != ItemType.Service)
			{
				Action = Actions.First();
			}
			else
			{
				Action =
					SelectedItem.AdditionalInfo.FastProductionFlow ?
					AssemblyAction.Fast :
					AssemblyAction.OrderEntry;
			}
		}

		private async Task<bool> SearchWorkOrderTemplates(SearchFilterModel filter)
		{
			// The view's filter is passed through unchanged; the other searches build their own
			// filters.
			var entities = await _workOrderService.SearchShortTemplates(filter);

			if (filter.Skip == 0)
			{
				WorkOrderTemplates = new ObservableRangeCollection<NameDto>(entities);
			}
			else
			{
				WorkOrderTemplates.AddRange(entities);
			}

			return entities.Any();
		}

		private async Task<bool> SearchWarehouses(SearchFilterModel filter)
		{
			var entities = await _warehouseService.SearchByName(filter.GetNameFilter());

			if (filter.Skip == 0)
			{
				Warehouses = new ObservableRangeCollection<NameDto>(entities);
			}
			else
			{
				Warehouses.AddRange(entities);
			}

			return entities.Any();
		}

		/// <summary>
		/// A pallet already tied to a transfer request is rejected with a message; a null pallet,
		/// or one with no request id, passes.
		/// </summary>
		private bool CheckIfPalletLinkedToTransferRequest(PalletListDto pallet)
		{
			if (pallet != null && pallet.TransferRequestId.HasValue)
			{
				_messageDialog.Show($"Pallet '{pallet.Name}' is already linked to Transfer");
				return false;
			}

			return true;
		}

		private async Task<bool> SearchPalletsAsync(SearchFilterModel filter)
		{
			// Pallets are narrowed to the source warehouse, the row's item and unit, and stock on
			// hand; any of those not yet chosen is sent as a null id.
			var entities = await _palletService.Search(new PalletFilter
			{
				Name = filter.Search,
				LoadQty = true,
				WarehouseId = WarehouseFrom?.Id,
				ItemId = SelectedItem?.Id,
				UnitOfMeasureId = SelectedUnitOfMeasure?.Id,
				OnlyInStock = true,
				Skip = filter.Skip,
				Take = filter.Take
			});

			if (filter.Skip == 0)
			{
				Pallets = new ObservableRangeCollection<PalletListDto>(entities);
			}
			else
			{
				Pallets.AddRange(entities);
			}

			return entities.Any();
		}

		private async Task<bool> SearchUnitsOfmeasure(SearchFilterModel filter)
		{
			// Only units from the item's unit set, excluding custom units, are offered; with no
			// item or no additional info the set id is sent as null.
			var entities = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(
				new UnitOfMeasureFilter
				{
					UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
					Name = filter.Search,
					Skip = filter.Skip,
					Take = filter.Take
				});

			if (filter.Skip == 0)
			{
				UnitOfMeasures = new ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto>(entities);
			}
			else
			{
				UnitOfMeasures.AddRange(entities);
			}

			return entities.Any();
		}

		private async Task ConvertQtyAsync(OMS.UnitOfMeasure.Models.UnitOfMeasureDto oldUom, OMS.UnitOfMeasure.Models.UnitOfMeasureDto newUom)
		{
			// Conversion is skipped when there is no quantity or either unit is missing, as when
			// the model's unit is first filled from null.
			if (Qty.HasValue && oldUom != null && newUom != null)
			{
				var convertedQty = await _unitOfMeasureManager.ConvertQty(Qty.Value, oldUom?.Id, newUom?.Id);

				Qty = convertedQty;
			}
		}

		/// <summary>
		/// Suggests a quantity from the row's target warehouse stock. Example: safety stock 10 and
		/// available 4 gives Qty 6. With available 12 the current quantity is kept, or set to 1 if
		/// empty. Missing info counts as 0 for both, giving 1 when empty.
		/// </summary>
		private async Task LoadItemSafetyStockInfo()
		{
			var info = await _itemService.LoadItemSafetyStockInfo(new ItemSafetyStockInfoFilter
			{
				ItemId = Model.Item?.Id,
				WarehouseId = Model.Warehouse?.Id,
				UnitOfMeasureId = Model.UnitOfMeasure?.Id
			});

			AvailableStock = info?.AvailableInStock ?? 0;
			SafetyStock = info?.SafetyStock ?? 0;

			if (SafetyStock == 0 || SafetyStock == null || AvailableStock >= SafetyStock)
			{
				Qty ??= 1;
			}
			else
			{
				// This overwrites any quantity already entered.
				Qty = SafetyStock - AvailableStock;
			}
		}

		private bool ValidateWarehouseTo()
		{
			// Passes when either warehouse is unset; otherwise the two must differ by Id.
			if (WarehouseFrom != null && Warehouse != null)
			{
				return WarehouseFrom.Id != Warehouse.Id;
			}
			return true;
		}

		/// <summary>
		/// Puts the item on the row: the actions it allows are offered, and the row leaves its
		/// empty state. With setDefaultValue (a pick by the user) the default action and the item's
		/// unit are taken and the quantity is suggested from the safety stock; rows filled by the
		/// panel get their quantity and action from the panel instead.
		/// </summary>
		public async Task SetItemAsync(SellingItemModel item, bool setDefaultValue)
		{
			// Description is written to the model before the item so that the Description change
			// raised next reads the new value.
			Model.Description = item?.Description;
			SetProperty(() => SelectedItem, () => Model.Item, Model, item);
			RaisePropertyChanged(() => Description);

			// Actions must be rebuilt before InitDefaultAction below chooses from them; for a null
			// item the production-line action is dropped.
			InitActions();
			TrySetNotEmpty();

			// Clearing the item leaves quantity, unit and action as they were.
			if (item == null)
			{
				return;
			}

			if (setDefaultValue)
			{
				InitDefaultAction();
				// Written to the model directly, not through SelectedUnitOfMeasure, so no quantity
				// conversion runs; the safety-stock load then sets the quantity in this unit.
				Model.UnitOfMeasure = item.UnitOfMeasure;
				RaisePropertyChanged(() => SelectedUnitOfMeasure);
				await LoadItemSafetyStockInfo();
			}
		}

		public void SetAction(AssemblyAction action)
		{
			Action = action;
			RaisePropertyChanged(() => IsTransferOrderRequest);
		}

		/// <summary>
		/// A row leaves its empty state once it holds an item or a quantity; the panel then adds a
		/// new blank row and re-reads the selection.
		/// </summary>
		private void TrySetNotEmpty()
		{
			// Runs its body at most once, and only once the model holds an item or a quantity.
			if (!_isEmptyItem || (Model.Item == null && !Model.Qty.HasValue))
			{
				return;
			}

			// Validation is set up and switched to the default mode only at this point.
			InitValidationManager();
			ValidationManager.Enabled = DefaultValidationMode;
			_isEmptyItem = false;
			RaisePropertyChanged(() => IsEmptyItem);

			// A row the panel is still filling is not in its list yet; the panel adds its blank
			// rows itself then.
			if (ParentViewModel?.Items?.Contains(this) == true)
			{
				ParentViewModel.CheckAddNewItem();
				ParentViewModel.SelectionChanged();
			}
		}

		/// <summary>
		/// Every request action a row can take, in the order they are offered.
		/// </summary>
		public static IReadOnlyList<AssemblyAction> RequestActions { get; } = new[]
		{
			AssemblyAction.Manual,
			AssemblyAction.SemiFast,
			AssemblyAction.Fast,
			AssemblyAction.OrderEntry,
			AssemblyAction.FinishAssembly,
			AssemblyAction.BillOfMaterials,
			AssemblyAction.CreateTORequest,
			AssemblyAction.CreateProductionLineRequest
		};

		/// <summary>
		/// The request actions offered for the row's item: the production-line action only for the
		/// item types the company settings name, and no purchase order requests for those types
		/// when the settings prevent them.
		/// </summary>
		private void InitActions()
		{
			// True only when an item is chosen and its type is in the parent's production-line
			// item types; with no parent it is false.
			var isProductionLineItem = SelectedItem != null && ParentViewModel?.ProductionLineItemTypes?.Contains(SelectedItem.Type) == true;

			var actions = RequestActions.ToList();

			// Example: a type outside the list leaves 7 of the 8 actions. A listed type keeps all
			// 8, or 6 once FinishAssembly and BillOfMaterials are removed when the parent sets the
			// prevent flag.
			if (!isProductionLineItem)
			{
				actions.Remove(AssemblyAction.CreateProductionLineRequest);
			}
			else if (ParentViewModel?.PreventPurchaseOrderRequestForProductionLineItems == true)
			{
				actions.Remove(AssemblyAction.FinishAssembly);
				actions.Remove(AssemblyAction.BillOfMaterials);
			}

			_actions = actions;
			RaisePropertyChanged(() => Actions);
		}

		/// <summary>
		/// Opens the item editor with the typed text; a created item is loaded as a selling item
		/// in the unit type of the row's action and put on the row.
		/// </summary>
		private async void AddNewItem(string value)
		{
			// The parent shows its busy state across the dialog and reload, and clears it after
			// both.
			ParentViewModel?.Wait(true);
			// A null Id opens the editor for a new item, and AddNewSearch carries the text the
			// user typed.
			ViewParams["Id"] = null;
			ViewParams["AddNewSearch"] = value;
			var item = _navigationExplorer.ShowItemEditDialog().GetOutputResult<ItemDto>();
			// Null when no item comes back from the editor, and then the row stays as it was.
			if (item != null)
			{
				// The new item is reloaded in the selling-item form, in the unit type of the row's
				// current action, before it is put on the row as a user pick.
				var sellingItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
				{
					Ids = new List<long> { item.Id.Value },
					UomType = Action.ConvertRequestActionToUomType()
				});
				await SetItemAsync(sellingItem, true);
			}

			ParentViewModel?.Wait(false);
		}

        /// <summary>
        /// Maps the interface's Id onto the base Id, so both read and write the same value.
        /// </summary>
        System.Int64? IIdModel.Id { get => base.Id; set => base.Id = value; }
    }
}
