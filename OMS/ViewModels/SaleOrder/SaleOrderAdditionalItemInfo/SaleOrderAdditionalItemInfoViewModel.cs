/*
 * Backs a sale order side panel that shows, for the order lines chosen in the parent order view,
 * their related items, substitute items, invoices and, for assembly items, the bill of materials.
 * InitData turns the input into a request with InitInputModel, fetches all the lists in one
 * service call, uses company settings to pick the opening tab, then fills the bound collections.
 * The first chosen line drives the substitute, bill of materials and item-edit actions, while
 * every chosen line feeds the related-item suggestions. The save paths raise SavePopup with what
 * the user picked and then close the panel, which clears the loaded state; the suggest commands
 * replace the related list in place.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core.Base.Events;
using OMS.Core.Providers;
using OMS.Domain.Enums;
using OMS.Domain.Models.RelatedItem;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.RelatedItem;
using OMS.Models.Shared.Item.Item.SaleOrder;
using OMS.Models.Shared.Item.Item.SubstitutedItem;
using OMS.Models.Shared.Item.ItemGroup;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Model;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common;
using OMS.Shared.Common.Weak;
using OMS.Models.Shared.Filter.Reports.SaleOrder;
using OMS.Models.Shared.Enums;
using System.Linq;
using OMS.Domain.Models.SaleOrders;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo;

public partial class SaleOrderAdditionalItemInfoViewModel : DetailedPanelViewModel
{
	/// <summary>
	/// Request built from the input by InitInputModel; LoadBillOfMaterials reads any bill of
	/// materials rows already passed in from here.
	/// </summary>
	private SaleOrderItemInfoDto _saleOrderItemInfoModel;
	private readonly ItemService _itemService;
	private readonly ItemGroupService _itemGroupService;
	private readonly NavigationExplorer _navigationExplorer;
	private readonly CompanySettingsProvider _companySettingsProvider;
	private readonly ITransactionNavigationHelper _transactionNavigationHelper;
	/// <summary>
	/// Quantity of the first chosen line, used by LoadBillOfMaterials to scale per-unit component
	/// quantities.
	/// </summary>
	private decimal? _orderedQty;
	private ObservableCollection<ItemSubstitutedItemDisplayDto> _substitutedItems;
	private ObservableCollection<ItemRelatedItemDisplayModel> _relatedItems;
	private ItemSubstitutedItemDisplayDto _selectedSubstitutedItem;
	private ItemRelatedItemDisplayModel _selectedRelatedItem;
	private ObservableCollection<ItemInvoiceDto> _invoiceItems;
	private ObservableCollection<BillOfMaterialItemInfoDto> _billOfMaterials;
	private SOItemAdditionalInfoTabs _selectedTab;
	
	/// <summary>
	/// Raised by Save, SaveSelectedSubstitutedItem and SaveSelectedRelatedItem, each time just
	/// before the panel closes; the output carries related ids with quantities or a single
	/// substitute.
	/// </summary>
	public FastSmartWeakEvent<EventHandler<GenericEventArgs<SaleOrderAdditionalInfoOutputModel>>> SavePopup { get; } = new FastSmartWeakEvent<EventHandler<GenericEventArgs<SaleOrderAdditionalInfoOutputModel>>>();

	public SaleOrderAdditionalItemInfoViewModel(
		IValidationManager validationManager, 
		ViewParams viewParams, 
		Messenger messenger, 
		ItemService itemService, 
		ItemGroupService itemGroupService, 
		NavigationManager navigationManager, 
		NavigationExplorer navigationExplorer,
		ITransactionNavigationHelper transactionNavigationHelper,
		CompanySettingsProvider companySettingsProvider)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_itemService = itemService;
		_itemGroupService = itemGroupService;
		_navigationExplorer = navigationExplorer;
		_companySettingsProvider = companySettingsProvider;
		_transactionNavigationHelper = transactionNavigationHelper;
	}

	public MireDex.Client.Commands.DelegateCommand OpenInvoiceCommand 
		=> GetCommand(() => OpenInvoiceCommand, OpenInvoice);

	/// <summary>
	/// Enabled only when the first chosen line has an item id, because that id is the item the edit
	/// dialog opens on; the same holds for AddSubstitutedItemsCommand.
	/// </summary>
	public MireDex.Client.Commands.SimpleAsyncDelegateCommand AddRelatedItemsCommand
		=> GetAsyncCommand(() => AddRelatedItemsCommand, AddRelatedItems, () => SubstitutedItemId.HasValue);

	public MireDex.Client.Commands.SimpleAsyncDelegateCommand AddSubstitutedItemsCommand
		=> GetAsyncCommand(() => AddSubstitutedItemsCommand, AddSubstitutedItems, () => SubstitutedItemId.HasValue);

	public MireDex.Client.Commands.SimpleAsyncDelegateCommand SaveSubstitutedItemCommand =>
		GetAsyncCommand(() => SaveSubstitutedItemCommand, SaveSelectedSubstitutedItem, () => SelectedSubstitutedItem != null);

	public MireDex.Client.Commands.SimpleAsyncDelegateCommand SaveRelatedItemsCommand =>
		GetAsyncCommand(() => SaveRelatedItemsCommand, SaveSelectedRelatedItem, () => SelectedRelatedItem != null);

	/// <summary>
	/// This command and SmartSuggestItemsCommand share SuggestRelatedItems and differ only in the
	/// algorithm they request.
	/// </summary>
	public MireDex.Client.Commands.SimpleAsyncDelegateCommand SuggestItemsByStatisticsCommand =>
		GetAsyncCommand(() => SuggestItemsByStatisticsCommand, SuggestItemsByStatistics);
	
	public MireDex.Client.Commands.SimpleAsyncDelegateCommand SmartSuggestItemsCommand =>
		GetAsyncCommand(() => SmartSuggestItemsCommand, SmartSuggestItems);

	/// <summary>
	/// The list setters replace the whole collection and raise a change for it, so callers swap in
	/// new collections rather than editing one that is bound.
	/// </summary>
	public ObservableCollection<ItemSubstitutedItemDisplayDto> SubstitutedItems { get => _substitutedItems; private set { _substitutedItems = value; RaisePropertyChanged(nameof(SubstitutedItems)); } }
	public ItemSubstitutedItemDisplayDto SelectedSubstitutedItem { get => _selectedSubstitutedItem; set => SetProperty(() => SelectedSubstitutedItem, ref _selectedSubstitutedItem, value); }
	public ObservableCollection<ItemRelatedItemDisplayModel> RelatedItems { get => _relatedItems; private set { _relatedItems = value; RaisePropertyChanged(nameof(RelatedItems)); } }
	public ObservableCollection<ItemInvoiceDto> InvoiceItems { get => _invoiceItems; private set { _invoiceItems = value; RaisePropertyChanged(nameof(InvoiceItems)); } }
	public ObservableCollection<BillOfMaterialItemInfoDto> BillOfMaterials { get => _billOfMaterials; private set { _billOfMaterials = value; RaisePropertyChanged(nameof(BillOfMaterials)); } }

	public ItemRelatedItemDisplayModel SelectedRelatedItem { get => _selectedRelatedItem; set => SetProperty(() => SelectedRelatedItem, ref _selectedRelatedItem, value); }

	public IList<long?> RelatedItemIds { get; private set; }
	public long? SubstitutedItemId { get; private set; }
	public CustomerShortDto Customer { get; private set; }
	public OMS.Models.Shared.Base.NameDto Warehouse { get; private set; }
	/// <summary>
	/// The parent is held through WeakReferenceEx; the getter yields null when no parent has been
	/// set.
	/// </summary>
	public SaleOrderViewModel ParentViewModel
	{
		get => _parentViewModel?.Target;
		set => _parentViewModel = new WeakReferenceEx<SaleOrderViewModel>(value);
	}

	/// <summary>
	/// Reports true while loading so the empty-state view stays hidden; after that it checks only
	/// the list of the current tab, and a null list counts as empty.
	/// </summary>
	public bool HasItems => IsDataLoading || SelectedTab switch
	{
		SOItemAdditionalInfoTabs.RelatedItems => RelatedItems is { Count: > 0 },
		SOItemAdditionalInfoTabs.InvoiceItems => InvoiceItems is { Count: > 0 },
		SOItemAdditionalInfoTabs.BillOfMaterial => BillOfMaterials is { Count: > 0 },
		SOItemAdditionalInfoTabs.SubstitutedItems => SubstitutedItems is { Count: > 0 },
		_ => false,
	};

	public SOItemAdditionalInfoTabs SelectedTab { get => _selectedTab; set { _selectedTab = value; RaisePropertyChanged(nameof(SelectedTab)); } }


	public bool ShowBomInfo { get; private set; }

	public bool ShowSubstituteInfo { get; private set; }

	protected SaleOrderAdditionalInfoInputModel InputModel { get; private set; }
	private WeakReferenceEx<SaleOrderViewModel> _parentViewModel;

	/// <summary>
	/// Passes the refresh up so the parent order view re-evaluates its own commands whenever this
	/// panel's commands do.
	/// </summary>
	public override void RaiseCanExecuteChanged()
	{
		base.RaiseCanExecuteChanged();
		ParentViewModel?.RaiseCanExecuteChanged();
	}

	protected override async Task InitData(object param)
	{
		// Settings are read before the null check, so a call with null param still fetches them
		// and then leaves every list as it is.
		var settings = await _companySettingsProvider.Get();
		
		if (param == null)
			return;

		RaisePropertyChanged(nameof(HasItems));

		Wait(true);

		// The explicit cast throws InvalidCastException if param is any other type.
		InputModel = (SaleOrderAdditionalInfoInputModel) param;

		_saleOrderItemInfoModel = InitInputModel(InputModel);

		RelatedItemIds = _saleOrderItemInfoModel.RelatedItemIds;
		SubstitutedItemId = _saleOrderItemInfoModel.SubstitutedItemId;

		_orderedQty = _saleOrderItemInfoModel.OrderedQty;
		// Bill of materials is shown only when the first line's item is an assembly item;
		// substitutes need both an item type and an item id.
		ShowBomInfo = _saleOrderItemInfoModel.SubstitutedItemType.HasValue &&
		              _saleOrderItemInfoModel.SubstitutedItemType.Value == Shared.Common.Enums.Item.ItemType.AssemblyItem;
		ShowSubstituteInfo = _saleOrderItemInfoModel.SubstitutedItemType.HasValue &&
		                     _saleOrderItemInfoModel.SubstitutedItemId.HasValue;

		// Example: with no chosen lines, InitInputModel gives an empty id list and no substitute
		// id; All on an empty list is true, so the method returns without calling the service.
		if (RelatedItemIds.All(x => x == null) && !SubstitutedItemId.HasValue)
		{
			return;
		}
		
		// One call returns the related, substitute and invoice lists for the request.
		var saleOrderListItemsInfoDto = await _itemService.GetSaleOrderItemDetails(_saleOrderItemInfoModel);
		
		// Example: ordered 5, a related inventory item with 3 in stock and another with 5; the
		// second qualifies, so the related tab opens. Non-inventory items always qualify. With the
		// in-stock setting off, the related tab opens without checking stock.
		if (settings.OpenAdditionalItemsOnSo)
		{
			// Related items with enough quantity
			var preferredRelatedItems = saleOrderListItemsInfoDto.RelatedItems
				.Where(x => x.ItemQty >= _saleOrderItemInfoModel.OrderedQty
				            || x.Type == Shared.Common.Enums.Item.ItemType.NonInventoryItem);
			
			if (!settings.AutoOpenRelatedItemsIfItemsInStock
			    || preferredRelatedItems.Any())
			{
				SelectedTab = SOItemAdditionalInfoTabs.RelatedItems;
				// Jumping past the substitute check keeps the related tab when both settings would
				// otherwise apply.
				goto breakAll;
			}
		}
		
		if (settings.AutoOpenSubstitutedItems)
		{
			// Substituted items with enough quantity
			var preferredSubstitutedItems = saleOrderListItemsInfoDto.SubstitutedItems
				.Where(x => x.ItemQty >= _saleOrderItemInfoModel.OrderedQty);

			if (!settings.AutoOpenSubstitutedItemsIfItemsInStock
			    || preferredSubstitutedItems.Any())
			{
				SelectedTab = SOItemAdditionalInfoTabs.SubstitutedItems;
			}
		}
		
		// If neither setting picks a tab, SelectedTab keeps its earlier value.
		breakAll:
		
		Wait(false);
		
		// 6. Display data
		
		RelatedItems = new ObservableCollection<ItemRelatedItemDisplayModel>(
			saleOrderListItemsInfoDto.RelatedItems.Select(x => new ItemRelatedItemDisplayModel(x)));
		SubstitutedItems = new ObservableCollection<ItemSubstitutedItemDisplayDto>(saleOrderListItemsInfoDto.SubstitutedItems);
		// Keeps only invoice rows whose CustomerId differs from Customer's id.
		InvoiceItems = new ObservableCollection<ItemInvoiceDto>(
			saleOrderListItemsInfoDto.InvoiceItems.Where(x => x.CustomerId != Customer?.Id)
		);

		// Must run after _saleOrderItemInfoModel and SubstitutedItemId are set, since
		// LoadBillOfMaterials reads both.
		if (ShowBomInfo)
		{
			await LoadBillOfMaterials();
		}

		RaisePropertyChanged(nameof(HasItems));
		RaiseCanExecuteChanged();
	}

	protected override Task<bool> InitializeInternal()
	{
		// InvoiceItems is not created here and stays null until InitData fills it; HasItems treats
		// that as empty.
		RelatedItems = new ObservableCollection<ItemRelatedItemDisplayModel>();
		SubstitutedItems = new ObservableCollection<ItemSubstitutedItemDisplayDto>();
		BillOfMaterials = new ObservableCollection<BillOfMaterialItemInfoDto>();

		return base.InitializeInternal();
	}

	protected override void ClearDataInternal()
	{
		SubstitutedItemId = null;
		RelatedItemIds = null;

		RelatedItems = null;
		SubstitutedItems = null;
		BillOfMaterials = null;

		// A null property name signals that every property changed, so all bindings, HasItems
		// included, refresh against the cleared lists.
		RaisePropertyChanged((string)null);
	}
	
	protected override void ClosePanel()
	{
		// The base close runs first, then the ids and lists are cleared, so each opening starts
		// from a fresh InitData.
		base.ClosePanel();
		ClearData();
	}

	protected override Task Save()
	{
		SelectedRelatedItem = null;
		SelectedSubstitutedItem = null;
		
		// Only the related tab returns anything: rows not already added and with an entered
		// quantity. Example: rows (Added false, qty 2), (Added true, qty 1), (Added false, no qty)
		// send just the first one with quantity 2. The other tabs close without output.
		switch (SelectedTab)
		{
			case SOItemAdditionalInfoTabs.RelatedItems:
				SavePopup?.Raise(this, new GenericEventArgs<SaleOrderAdditionalInfoOutputModel>(
					new SaleOrderAdditionalInfoOutputModel()
					{
						SelectedRelatedItems = RelatedItems.Where(x => x.Added == false && x.AddedQty.HasValue).Select(x => new Models.Shared.Base.IdQtyDto()
						{
							Id = x.Id,
							Qty = x.AddedQty.GetValueOrDefault()
						}).ToList()
					}));
				break;
			case SOItemAdditionalInfoTabs.InvoiceItems:
				break;
			case SOItemAdditionalInfoTabs.BillOfMaterial:
				break;
			case SOItemAdditionalInfoTabs.SubstitutedItems:
				break;
		}
		
		ClosePanel();
		return Task.CompletedTask;
	}

	private Task SaveSelectedSubstitutedItem()
	{
		SelectedRelatedItem = null;
		
		// The quantity sent is the substitute's ItemQty, or 0 when nothing is selected.
		SavePopup?.Raise(this, new GenericEventArgs<SaleOrderAdditionalInfoOutputModel>(new SaleOrderAdditionalInfoOutputModel()
		{
			SubstituteItem = new SubstitutedItemModel()
			{
				Id = SelectedSubstitutedItem?.Id,
				Qty = SelectedSubstitutedItem?.ItemQty ?? 0,
				Description = SelectedSubstitutedItem?.Description
			}
		}));
		ClosePanel();
		return Task.CompletedTask;
	}

	private void OpenInvoice(long? id)
	{
		// Forget starts the navigation without awaiting it, so this handler can stay synchronous.
		_transactionNavigationHelper.OpenTransaction(Shared.Common.Enums.BusinessObjectType.Invoice, id).Forget();
	}

	private async Task LoadBillOfMaterials()
	{
		if (SubstitutedItemId.HasValue)
		{
			IList<BillOfMaterialItemInfoDto> bomItems = new List<BillOfMaterialItemInfoDto>();

			// Rows passed in with the input are used as they are; only rows loaded from the
			// service are scaled below.
			var list = _saleOrderItemInfoModel.BillOfMaterialItems;
			if (list != null && list.Count > 0)
			{
				bomItems = new List<BillOfMaterialItemInfoDto>(_saleOrderItemInfoModel.BillOfMaterialItems);
			}
			else
			{
				bomItems = await _itemGroupService.LoadAssemblyItemBillOfMaterialInfo(SubstitutedItemId.Value);
				if (_orderedQty.HasValue)
				{
					// Example: 2 per unit ordered 3 times gives Qty 6; with 4 in stock,
					// AvailableQty is 4 and NotAvailableQty 2; with 8 in stock, AllQtyAvailable is
					// set instead. With no ordered quantity the loaded rows are left unscaled and
					// unflagged.
					bomItems.ForEach(x =>
					{
						x.Qty = x.Qty * _orderedQty.Value;
						x.AvailableQty = x.InStock;
						if (x.AvailableQty < x.Qty)
						{
							x.NotAvailableQty = x.Qty - x.AvailableQty;
						}
						else
						{
							x.AllQtyAvailable = true;
						}
					});
				}
			}
			BillOfMaterials = new ObservableCollection<BillOfMaterialItemInfoDto>(bomItems);
		}

		// Raised even when no substitute id exists, so HasItems is checked again for the bill of
		// materials tab.
		RaisePropertyChanged(nameof(HasItems));
	}

	private async Task AddRelatedItems()
	{
		// The dialog opens on the first line's item at the related tab; afterwards TabIndex and
		// ItemId are removed while Id stays in ViewParams.
		ViewParams["Id"] = SubstitutedItemId;
		ViewParams["ItemId"] = SubstitutedItemId;
		ViewParams["TabIndex"] = ItemTab.Related;

		_navigationExplorer.ShowItemEditDialog();
		ViewParams.Remove("TabIndex");
		ViewParams.Remove("ItemId");
		
		// InitData with null returns after reading settings, so the lists already shown are kept.
		await InitData(null);
	}

	private async Task AddSubstitutedItems()
	{
		ViewParams["Id"] = SubstitutedItemId;
		ViewParams["ItemId"] = SubstitutedItemId;
		ViewParams["TabIndex"] = ItemTab.Substitute;

		_navigationExplorer.ShowItemEditDialog();
		ViewParams.Remove("TabIndex");
		ViewParams.Remove("ItemId");
		
		await InitData(null);
	}

	private void InitRelatedItemsFromSuggest(IList<SellingItemModel> items)
	{
		// An empty result clears the existing collection in place; otherwise a new collection
		// replaces it.
		if (!items.Any())
		{
			RelatedItems.Clear();
			return;
		}
		
		// Suggestions without an id are dropped; stock on hand becomes ItemQty and the regular
		// discount rate becomes Discount.
		var list = items.Where(x => x.Id != null).Select(x => new ItemRelatedItemDisplayDto()
		{
			ItemId = x.Id.Value,
			Description = x.Description,
			Discount = x.RegularDiscountRate,
			ItemCost = x.ItemCost,
			ItemQty = x.InStock,
			Name = x.DisplayName,
			Type = x.Type,
			UnitOfMeasure = x.UnitOfMeasure
		}).ToList();

		RelatedItems = new ObservableCollection<ItemRelatedItemDisplayModel>(
			list.Select(x => new ItemRelatedItemDisplayModel(x)));
	}

	// The first chosen line is the one whose substitutes and parts are shown; related items come
	// from every chosen line.
	private static SaleOrderItemInfoDto InitInputModel(SaleOrderAdditionalInfoInputModel input)
	{
		// A null list of chosen lines is treated as empty, which leaves every first-line field
		// null. Example: lines with item ids 10, none and 12 give RelatedItemIds [10, null, 12]
		// and SubstitutedItemId 10.
		var selectedItems = input.SelectedOrderItems ?? new List<SaleOrderItemModel>();
		var firstItem = selectedItems.FirstOrDefault();

		return new SaleOrderItemInfoDto
		{
			PriceLevelType = input.PriceLevelType,
			SubstitutedItemId = firstItem?.Item?.Id,
			SubstitutedItemType = firstItem?.Item?.Type,
			OrderedQty = firstItem?.Qty,
			RelatedItemIds = selectedItems.Select(x => x.Item?.Id).ToList(),
			WarehouseId = input.Warehouse?.Id,
			BillOfMaterialItems = input.BillOfMaterialItems
		};
	}

	/// <summary>
	/// Hands the selected related item back to the order, with the quantity entered for it or one
	/// unit.
	/// </summary>
	private Task SaveSelectedRelatedItem()
	{
		// The substitute selection is cleared before raising, so the panel is left holding only
		// the related item being returned.
		SelectedSubstitutedItem = null;

		SavePopup?.Raise(this, new GenericEventArgs<SaleOrderAdditionalInfoOutputModel>(new SaleOrderAdditionalInfoOutputModel()
		{
			SelectedRelatedItems = new List<Models.Shared.Base.IdQtyDto>
			{
				new Models.Shared.Base.IdQtyDto
				{
					Id = SelectedRelatedItem?.Id,
					Qty = SelectedRelatedItem?.AddedQty ?? 1
				}
			}
		}));
		ClosePanel();
		return Task.CompletedTask;
	}

	private Task SuggestItemsByStatistics() => SuggestRelatedItems(SuggestAlgorithm.FastPairCounting);

	private Task SmartSuggestItems() => SuggestRelatedItems(SuggestAlgorithm.PyTorchRecommenders);

	// Items suggested for the chosen lines and the order's customer replace the related list.
	private async Task SuggestRelatedItems(SuggestAlgorithm algorithm)
	{
		// Example: ids [10, null, 12] become [10, 12]; when no id remains, nothing is requested
		// and the list stays as it is.
		var productIds = RelatedItemIds?.Where(x => x.HasValue).Select(x => x.Value).ToArray() ?? Array.Empty<long>();
		if (productIds.Length == 0)
		{
			return;
		}

		Wait(true);
		try
		{
			// The customer comes from the input model, not from the Customer property.
			var items = await _itemService.SuggestProducts(new SuggestProductsFilter
			{
				ProductIds = productIds,
				CustomerId = InputModel?.Customer?.Id,
				Algorithm = algorithm
			});

			InitRelatedItemsFromSuggest(items);
			// Switches to the related tab so the user sees the list that was just replaced.
			SelectedTab = SOItemAdditionalInfoTabs.RelatedItems;
		}
		finally
		{
			// Runs in finally so the busy state ends and HasItems refreshes even if the service
			// call throws.
			Wait(false);
			RaisePropertyChanged(nameof(HasItems));
		}
	}
}
