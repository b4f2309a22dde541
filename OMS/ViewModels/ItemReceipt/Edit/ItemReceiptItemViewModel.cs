using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Flurl;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Managers.InventoryLocations;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Shared.Common;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Managers.CartonsCase.Interfaces;
using OMS.Utils;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;
using OMS.View.Core.Helpers;
using OMS.View.Core.Models;
using OMS.ViewModels.ArchiveItem;
using OMS.ViewModels.ArchiveItem.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Managers;
using OMS.Shared.Common.Extensions;
using OMS.Core.Base;
using OMS.Domain;
using OMS.Domain.Models.CartonCBM;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.UnitOfMeasure;
using OMS.ViewModels.Core.Base.Interfaces;
using SimpleInjector;
using OMS.Domain.Models.SaleOrders;
using OMS.Managers.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CartonCBMRules;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Managers.CartonsCase.Models;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.ItemReceipt;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Models.Shared.Notes;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;

namespace OMS.ViewModels.ItemReceipt.Edit
{
	public partial class ItemReceiptItemViewModel : BaseOrderItemWithCustomDataViewModel<ItemReceiptItemModel, ItemReceiptViewModel>, ICalculateSubtotalWithDimensionHeader
	{
		/// <summary>
		/// Reference quantity shown against the entered one: Map sets it to the PO quantity (or the
		/// line's own quantity for production lines) on receipts and to the stock quantity
		/// otherwise, and UpdateItemInfo converts it on a unit change.
		/// </summary>
		private decimal? _originalQty;
		private readonly NavigationExplorer _navigationExplorer;
		private readonly ItemService _itemService;
		private readonly UnitOfMeasureManager _unitOfMeasureManager;
		private readonly ItemReceiptService _itemReceiptService;
		private readonly InventoryLocationsManager _inventoryLocationsManager;
		private readonly MessageDialog _messageDialog;
		private readonly ICartonCaseManager _cartonCaseManager;
		private readonly VendorItemsService _vendorItemsService;
		private readonly ITransactionNavigationHelper _transactionNavigationHelper;
		private readonly IArchiveItemManager _archiveItemManager;
		private readonly DynamicDictionaryService _dynamicDictionaryService;
		private bool _isEmptyItem;
		private bool _hasChannels;
		private ObservableRangeCollection<SellingItemModel> _items;
		private ObservableCollection<InventoryLocationDto> _locations;
		private ObservableRangeCollection<UnitOfMeasureDto> _unitOfMeasures;
		/// <summary>
		/// Last non-null unit seen by UpdateItemInfo, so a conversion can still run from it when
		/// the previous unit passed in is null.
		/// </summary>
		private UnitOfMeasureDto _lastSelectedUnitOfMeasure;
		private bool _canUseUnitsOfMeasure;
		private bool _hasUomExtendedSettings;
		private ObservableCollection<NameDescriptionDto> _dynamicDictionaryAreas;
		/// <summary>
		/// Drop-ship sale total, recomputed by UpdateTotalPrice; left unchanged when the parent
		/// receipt is not drop-ship.
		/// </summary>
		private decimal? _totalPrice;
		private decimal? _net;
		/// <summary>
		/// Markup or margin figure, recomputed by UpdateNetProfit; like _totalPrice it only moves
		/// in drop-ship mode.
		/// </summary>
		private decimal? _netProfit;
		/// <summary>
		/// Set to true by SetReceivedQty when it is asked to raise lot validation; nothing in this
		/// class sets it back to false.
		/// </summary>
		public bool CheckLotsAfterChangeQty;
		/// <summary>
		/// Map sets this to false, so a mapped line keeps its item.
		/// </summary>
		public bool CanChangeItem { get; set; } = true;

		/// <summary>
		/// A line built from a copied model (the receipt's paste), with its services taken from the
		/// application container; the receipt maps it or adds it as it is.
		/// </summary>
		internal ItemReceiptItemViewModel(ItemReceiptItemModel model)
			: this(
				DependencyContainer.Resolve<IValidationManager>(),
				DependencyContainer.Resolve<NavigationExplorer>(),
				DependencyContainer.Resolve<ItemService>(),
				DependencyContainer.Resolve<NavigationManager>(),
				DependencyContainer.Resolve<ViewParams>(),
				DependencyContainer.Resolve<Messenger>(),
				DependencyContainer.Resolve<UnitOfMeasureManager>(),
				DependencyContainer.Resolve<ItemReceiptService>(),
				DependencyContainer.Resolve<InventoryLocationsManager>(),
				DependencyContainer.Resolve<ICartonCaseManager>(),
				DependencyContainer.Resolve<MessageDialog>(),
				DependencyContainer.Resolve<VendorItemsService>(),
				DependencyContainer.Resolve<ITransactionNavigationHelper>(),
				DependencyContainer.Resolve<IArchiveItemManager>(),
				DependencyContainer.Resolve<CustomDictionaryService>(),
				DependencyContainer.Resolve<DynamicDictionaryService>())
		{
			// The copied model becomes the line's model as it stands; nothing here maps it against
			// a receipt.
			Model = model;
			// A null model marks a placeholder line, which Validate skips until a first quantity
			// is entered in SetReceivedQty.
			_isEmptyItem = model == null;
		}

		/// <summary>
		/// The receipt the line belongs to.
		/// </summary>
		public ItemReceiptViewModel Order => ParentViewModel;

		/// <summary>
		/// A line inside a group (neither its header nor its footer).
		/// </summary>
		public bool IsGroupSubItem => this is ItemReceiptGroupSubItemViewModel;

		/// <summary>
		/// Whether the line comes from the receipt's source order; a pasted line does not.
		/// </summary>
		public bool IsSourceOrder { get; set; } = true;

		/// <summary>
		/// Barcodes scanned onto the line before its item is known; the receipt's bulk create
		/// turns them into the item.
		/// </summary>
		public IList<ItemReceiptLineBarcode> Barcodes { get; } = new List<ItemReceiptLineBarcode>();

		/// <summary>
		/// A line that holds scanned barcodes and no item yet.
		/// </summary>
		public bool EmptyItem => SelectedItem == null && Barcodes.Count > 0;

		/// <summary>
		/// The items the line's barcode lookup found, when the lookup found more than one.
		/// </summary>
		public ItemReceiptItemSearchResultPanel ReturnItemSearchResultPanel { get; set; }

		/// <summary>
		/// Sets the item found for the line's barcode, with the quantity the barcode stands for
		/// (when known) as the received quantity, and the line's dimension group.
		/// </summary>
		public async Task SetItem(SellingItemModel item, decimal? expectedQty, DimensionGroupModel dimensionGroup)
		{
			// The cast picks the scan-log overload with no scan log, so no scan-driven receive of
			// an earlier line is based on a new log.
			await SetItem(item, (ScanExceptionDto)null, dimensionGroup);

			// The barcode quantity is applied after SetItem, so it replaces whatever quantity the
			// item setup or a unit conversion left; a null expected quantity keeps that value.
			if (expectedQty != null)
			{
				ReceivedQty = expectedQty;
			}
		}

		/// <summary>
		/// Constructor used by the container; the parameterless-model constructor above resolves
		/// each of these services and chains here.
		/// </summary>
		public ItemReceiptItemViewModel(
			IValidationManager validationManager,
			NavigationExplorer navigationExplorer,
			ItemService itemService,
			NavigationManager navigationManager,
			ViewParams viewParams,
			Messenger messenger,
			UnitOfMeasureManager unitOfMeasureManager,
			ItemReceiptService itemReceiptService,
			InventoryLocationsManager inventoryLocationsManager,
			ICartonCaseManager cartonCaseManager,
			MessageDialog messageDialog,
			VendorItemsService vendorItemsService,
			ITransactionNavigationHelper transactionNavigationHelper,
			IArchiveItemManager archiveItemManager,
			CustomDictionaryService customDictionaryService,
			DynamicDictionaryService dynamicDictionaryService
		)
			: base(validationManager, viewParams, navigationManager, messenger, customDictionaryService)
		{
			_itemService = itemService;
			_unitOfMeasureManager = unitOfMeasureManager;
			_itemReceiptService = itemReceiptService;
			_inventoryLocationsManager = inventoryLocationsManager;
			_navigationExplorer = navigationExplorer;
			_cartonCaseManager = cartonCaseManager;
			_messageDialog = messageDialog;
			_vendorItemsService = vendorItemsService;
			_transactionNavigationHelper = transactionNavigationHelper;
			_archiveItemManager = archiveItemManager;
			_dynamicDictionaryService = dynamicDictionaryService;

			// Starts with an empty list, so a later search page can append to it even before a
			// first page replaced it.
			Items = new ObservableRangeCollection<SellingItemModel>();
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchItemsByNameCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
				(
					() => SearchItemsByNameCommand,
					SearchItemsByNameAsync
				);
			}
		}

		public AsyncDelegateCommand<string> AddNewItemOrderCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<string>, string>
				(
					() => AddNewItemOrderCommand,
					AddNewItem
				);
			}
		}
		
		public AsyncDelegateCommand<string> OpenAddItemDialogCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<string>, string>
				(
					() => OpenAddItemDialogCommand,
					OpenArchiveItemsDialog
				);
			}
		}

		public AsyncDelegateCommand<ResolveExactMatchModel> ResolveItemExactMatchCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<ResolveExactMatchModel>, ResolveExactMatchModel>
				(
					() => ResolveItemExactMatchCommand,
					ResolveItemExactMatch
				);
			}
		}

		public DelegateCommand ShowPurchaseOrderCommand
		{
			get
			{
				return GetCommand<DelegateCommand>
				(
					() => ShowPurchaseOrderCommand,
					ShowPurchaseOrder
				);
			}
		}

		public AsyncDelegateCommand<SearchFilterModel> LoadLocationItemsByNameCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
				(
					() => LoadLocationItemsByNameCommand,
					LoadLocationItemsByName
				);
			}
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchUnitsOfmeasureCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
				(
					() => SearchUnitsOfmeasureCommand,
					SearchUnitsOfMeasure
				);
			}
		}

		public DelegateCommand OpenCustomerPriceHistoryCommand
		{
			get
			{
				return GetCommand<DelegateCommand>
				(
					() => OpenCustomerPriceHistoryCommand,
					OpenCustomerPriceHistory
				);
			}
		}

		public DelegateCommand ShowCaseAllocationCommand
		{
			get
			{
				// Case allocation can only run once the line has a received quantity, a case pack
				// and a quantity per case.
				return GetCommand<DelegateCommand>
				(
					() => ShowCaseAllocationCommand,
					ShowCaseAllocation,
					() => ReceivedQty != null && CasePack != null && QtyCasePack != null
				);
			}
		}

		public SimpleAsyncDelegateCommand ShowDamagedItemCommand
		{
			get
			{
				return GetAsyncCommand<SimpleAsyncDelegateCommand>
				(
					() => ShowDamagedItemCommand,
					ShowDamagedItem,
					() => DamagedQty > 0
					);
			}
		}

		public DelegateCommand CheckVendorDescriptionCommand
		{
			get
			{
				return GetCommand<DelegateCommand>
				(
					() => CheckVendorDescriptionCommand,
					CheckVendorDescription
				);
			}
		}

		public SimpleAsyncDelegateCommand ShowUomSelectorEditDialogCommand
		{
			get
			{
				return GetAsyncCommand<SimpleAsyncDelegateCommand>
				(
					() => ShowUomSelectorEditDialogCommand,
					ShowUomSelectorEditDialog
				);
			}
		}

		public DelegateCommand DeleteSubtotalCommand
		{
			get
			{
				return GetCommand<DelegateCommand>
				(
					() => DeleteSubtotalCommand,
					DeleteSubtotal
				);
			}
		}

		public AsyncDelegateCommand<SearchFilterModel> SearchAreasByNameCommand
		{
			get
			{
				return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>
				(
					() => SearchAreasByNameCommand,
					SearchAreasByName
				);
			}
		}

		public SimpleAsyncDelegateCommand ShowAddLotCommand
		{
			get
			{
				return GetAsyncCommand<SimpleAsyncDelegateCommand>
				(
					() => ShowAddLotCommand,
					ShowAddLotInternal
				);
			}
		}

		/// <summary>
		/// Null while no item is chosen.
		/// </summary>
		public long? ItemId => Model.Item?.Id;

		public bool IsVendorDescriptionSet
		{
			get { return Model.IsVendorDescriptionSet; }
			set { Model.IsVendorDescriptionSet = value; }
		}

		public bool IsDescriptionChanged
		{
			get
			{
				// Default text is the description flagged ShowAsDefault; null when there are no
				// descriptions or none is flagged.
				var defaultDescription = Descriptions?.FirstOrDefault(x => x.ShowAsDefault)?.Text;
				// True when the item has no description but the default one has text, or when the
				// two texts differ character for character; for example item text "Bolt" against
				// default "Bolt 10mm" counts as changed.
				return SelectedItem != null
					   && ((SelectedItem.Description == null && !string.IsNullOrWhiteSpace(defaultDescription)) 
						|| (SelectedItem.Description != null
							&& !SelectedItem.Description.Equals(defaultDescription, StringComparison.InvariantCulture)));
			}
		}

		public bool IsAttention { get; set; }

		/// <summary>
		/// The location is hidden with no item, in drop-ship mode, or for items that are neither
		/// inventory nor assembly, but an exported line always shows it; for example a
		/// non-inventory item on a normal receipt hides the location.
		/// </summary>
		public bool NotNeedShowItemLocation => (SelectedItem == null
											   || ((ParentViewModel?.IsDropShipMode ?? false)
												   || !SelectedItem.Type.IsInventoryOrAssembly()))
											   && !IsExportedItem;

		/// <summary>
		/// Location validation is also skipped for a received quantity of exactly zero; a null
		/// quantity is not zero, so it is still validated.
		/// </summary>
		public bool NotNeedToValidateItemLocation => NotNeedShowItemLocation
													 || ReceivedQty == 0;

		public bool IsDisableReturnValidation { get; set; }

		public ObservableCollection<OrderNoteModel> Notes => Model.Notes;

		public bool IsDisableReceiveValidatoin { get; set; }

		public bool IsDisableMaxQtyValidatoin { get; set; }

		public bool IsExportedItem { get; set; }

		public bool LinkedToCLT => Model.LinkedToCLT;

		public long? PurchaseOrderItemId => Model?.PurchaseOrderItemId;

		public long? PurchaseOrderId => Model?.PurchaseOrderId;

		public ObservableCollection<InventoryLocationDto> Locations
		{
			get => _locations;
			set
			{
				_locations = value;
				RaisePropertyChanged(() => Locations);
			}
		}

		/// <summary>
		/// The required rule runs first, and the action rule then checks stock through
		/// ValidateLocation, which only constrains returns.
		/// </summary>
		[RequiredRule(0, IsDisableValidationProperty = nameof(NotNeedToValidateItemLocation))]
		[ActionRule(1, nameof(ValidateLocation), "Not enough on selected location", true)]
		public InventoryLocationDto SelectedLocation
		{
			get => Model.InventoryLocation;
			set => SetProperty(() => SelectedLocation, () => Model.InventoryLocation, Model, value);
		}

		public string ManufacturerPartNumber => SelectedItem?.ManufacturerPartNumber;

		[RequiredRule]
		public SellingItemModel SelectedItem
		{
			get => Model.Item;
			set => SetProperty(() => SelectedItem, () => Model.Item, Model, value);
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

		public decimal? ScannedQty
		{
			// A null scanned quantity reads as 0 for display, while the setter stores the value as
			// given, null included.
			get => Model.ScannedQty ?? 0;
			set => SetProperty(() => ScannedQty, () => Model.ScannedQty, Model, value);
		}
		
		public virtual bool PalletsLotsQtyIsValid { get; set; }
		
		public bool ScannedQtyIsValid { get; set; }

		/// <summary>
		/// Required and non-negative unless the receipt is a return; the upper bound against the
		/// transfer order's outstanding quantity is off whenever Map disabled max-quantity
		/// validation.
		/// </summary>
		[RequiredRule(0, IsDisableValidationProperty = nameof(IsDisableReceiveValidatoin))]
		[NotNegativeRule(1, IsDisableValidationProperty = nameof(IsDisableReceiveValidatoin))]
		[LessThanOrEqualsNumericRule(2, IsDisableValidationProperty = nameof(IsDisableMaxQtyValidatoin), OppositeProperty = nameof(NotReceivedTransferOrderItemQty))]
		public virtual decimal? ReceivedQty
		{
			get
			{
				// ReceivedQty and ReturnQty both read and write Model.Qty; the receipt type
				// decides which one the UI and the calculations use.
				return Model.Qty;
			}
			set
			{
				// Every write goes through SetReceivedQty with lot validation requested, so the
				// full recalculation cascade runs.
				SetReceivedQty(value, true);
			}
		}

		/// <summary>
		/// Open quantity is ordered minus received minus cancelled, with a missing cancelled
		/// quantity counted as 0; for example 100 − 60 − 10 gives 30, while 100 − 100 − 0 gives 0
		/// and so null, and a missing ordered or received quantity also yields null.
		/// </summary>
		public decimal? OpenOnPoQty => Model.PurchaseOrderItemQty - Model.PurchaseOrderItemReceivedQty - Model.PurchaseOrderItemCancelledQty.GetValueOrDefault() is decimal openOnPoQty && openOnPoQty > 0
			? openOnPoQty
			: null;

		public string SellerShippedTooltip => ReceiptSellerShippedHint.Tooltip(Model.PurchaseOrderItemSellerShippedQty, OpenOnPoQty);

		public decimal? NotReceivedTransferOrderItemQty => Model.NotReceivedTransferOrderItemQty;

		/// <summary>
		/// Damage cannot exceed the received quantity; SetReceivedQty revalidates this whenever the
		/// quantity changes.
		/// </summary>
		[LessThanOrEqualsNumericRule(0, OppositeProperty = nameof(ReceivedQty))]
		public decimal? DamagedQty { get => Model.DamagedQty; set => SetProperty(() => DamagedQty, () => Model.DamagedQty, Model, value); }

		/// <summary>
		/// Quantity still to receive from the PO, set by Map and converted by UpdateItemInfo; it is
		/// the upper bound for ReturnQty and the base of the partial and over-receive flags.
		/// </summary>
		public decimal? QtyToReceive { get; set; }

		public decimal? POReceivedQty
		{
			get => Model?.PurchaseOrderItemReceivedQty;
			set => SetProperty(() => POReceivedQty, () => Model.PurchaseOrderItemReceivedQty, Model, value);
		}
		
		/// <summary>
		/// These rules only apply when the receipt is not a Receive; a return may not exceed
		/// QtyToReceive.
		/// </summary>
		[RequiredRule(0, IsDisableValidationProperty = nameof(IsDisableReturnValidation))]
		[LessThanOrEqualsNumericRule(1, OppositeProperty = nameof(QtyToReceive), ErrorMessage = "Only the {0} Available could be return.", IsDisableValidationProperty = nameof(IsDisableReturnValidation))]
		[NotNegativeRule(2, IsDisableValidationProperty = nameof(IsDisableReturnValidation))]
		public virtual decimal? ReturnQty
		{
			get => Model.Qty;
			// Writes Model.Qty directly, so unlike ReceivedQty it starts no amount, case or lot
			// recalculation.
			set => SetProperty(() => ReturnQty, () => Model.Qty, Model, value);
		}

		public decimal? OriginalQty
		{
			get => _originalQty;
			set
			{
				_originalQty = value;
				RaisePropertyChanged(() => OriginalQty);
			}
		}

		public decimal? ContainerLoadOrderQty => Model.ContainerLoadOrderQty;
		
		public decimal? SaleOrderItemAvgRate => Model.SaleOrderItemAvgRate;
		
		public decimal? TotalPrice => _totalPrice;
		
		public decimal? Net
		{
			get => _net;
			set
			{
				_net = value;
				RaisePropertyChanged(() => Net);
			}
		}

		public decimal? NetProfit => _netProfit;

		public CompanySettingsDto CompanySettings { get; set; }

		/// <summary>
		/// True only when company settings are loaded and select margin pricing; otherwise markup
		/// is used.
		/// </summary>
		public bool IsMarginFlow => CompanySettings is { UseMarginForSellingPrice: true };
		
		public long? CustomerId => Model.CustomerId;

		/// <summary>
		/// Cost is required except for drop-ship lines with no PO item.
		/// </summary>
		[RequiredRule(0, IsDisableValidationProperty = nameof(NotRequiredCost))]
		public virtual decimal? ItemCost
		{
			get => Model?.ItemCost;
			set => SetProperty(() => ItemCost, () => Model.ItemCost, Model, value);
		}

		public decimal? OriginalItemCost => Model?.OriginalItemCost;

		/// <summary>
		/// A line with no recorded original cost counts as unchanged.
		/// </summary>
		public bool CostIsNotChanged => OriginalItemCost == null || OriginalItemCost == ItemCost;

		/// <summary>
		/// The unit cost the line is received at (its ItemCost); setting it recalculates the amount.
		/// </summary>
		public decimal? ListCost
		{
			get => ItemCost;
			set
			{
				ItemCost = value;
				UpdateAmount();
			}
		}

		/// <summary>
		/// A cost entered over the line's original cost.
		/// </summary>
		public bool ForceCost => !CostIsNotChanged;

		[RequiredRule(0, IsDisableValidationProperty = nameof(NotRequiredCost))]
		public decimal? Amount { get => Model?.Amount; set { SetProperty(() => Amount, () => Model.Amount, Model, value); UpdateItemCost(); } }

		/// <summary>
		/// False when the line has no parent receipt.
		/// </summary>
		public bool NotRequiredCost => ParentViewModel != null && ParentViewModel.IsDropShipMode && !PurchaseOrderItemId.HasValue;

		public override bool IsEmptyItem { get => _isEmptyItem; set => SetProperty(() => IsEmptyItem, ref _isEmptyItem, value); }

		public string PurchaseOrderNumber => Model?.PurchaseOrderNumber;

		public decimal? NotReceivedPORQty
		{
			get => Model?.NotReceivedPORQty;
			set => SetProperty(() => NotReceivedPORQty, () => Model.NotReceivedPORQty, Model, value);
		}

		public decimal? NotReceivedToStockQty
		{
			get => Model?.NotReceivedToStockQty;
			set => SetProperty(() => NotReceivedToStockQty, () => Model.NotReceivedToStockQty, Model, value);
		}

		[RequiredRule(IsDisableValidationProperty = nameof(NotNeedUnitOfMeasure))]
		public UnitOfMeasureDto SelectedUnitOfMeasure
		{
			get => Model?.UnitOfMeasure;
			// The unit change is fired without being awaited, so converted quantities arrive when
			// the receipt service answers; quantities are converted, not kept.
			set => SetUnitOfMeasure(value, false).Forget();
		}

		public bool CanUseUnitsOfMeasure
		{
			get => _canUseUnitsOfMeasure;
			set
			{
				_canUseUnitsOfMeasure = value;
				RaisePropertyChanged(() => CanUseUnitsOfMeasure);
			}
		}

		public bool NotNeedUnitOfMeasure => !CanUseUnitsOfMeasure;

		public virtual bool IsGroupFooterItem => false;
		
		public decimal? AssemblyOrderQty
		{
			get => Model.AssemblyOrderQty;
			set => SetProperty(() => AssemblyOrderQty, () => Model.AssemblyOrderQty, Model, value);
		}
		
		/// <summary>
		/// False whenever either quantity is null.
		/// </summary>
		public bool AssemblyOrderWarning => AssemblyOrderQty < ReceivedQty;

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
		/// Compares the quantity to receive with the net received (received minus damaged); for
		/// example 10 to receive, 8 received and 1 damaged leaves 3, so the line is partial.
		/// </summary>
		public bool IsPartiallyReceive => QtyToReceive.GetValueOrDefault() - (ReceivedQty.GetValueOrDefault() - DamagedQty.GetValueOrDefault()) > 0;

		/// <summary>
		/// For example 10 to receive, 11 received and 1 damaged nets exactly 10, so the line is
		/// fully received.
		/// </summary>
		public bool IsFullyReceive => QtyToReceive.GetValueOrDefault() - (ReceivedQty.GetValueOrDefault() - DamagedQty.GetValueOrDefault()) == 0;

		public bool IsPartiallyReceiveRequests => NotReceivedPORQty.GetValueOrDefault() - (ReceivedQty.GetValueOrDefault() - DamagedQty.GetValueOrDefault()) > 0;

		/// <summary>
		/// True when the outstanding request quantity plus the outstanding to-stock quantity
		/// exceeds what is left to receive.
		/// </summary>
		public bool IsPartiallyReceiveToStock => NotReceivedPORQty.GetValueOrDefault() + NotReceivedToStockQty.GetValueOrDefault() > QtyToReceive.GetValueOrDefault();

		/// <summary>
		/// Buy items and lines without a quantity to receive never count; for example 5 to receive,
		/// 7 received and 1 damaged nets 6, which is an over-receive.
		/// </summary>
		public bool IsOverReceive => SelectedItem != null
									 && SelectedItem.Type != ItemType.Buy
									 && QtyToReceive != null
									 && QtyToReceive < ReceivedQty.GetValueOrDefault() - DamagedQty.GetValueOrDefault();

		/// <summary>
		/// Damage counts as "not short" when the gross received quantity already covers both the
		/// quantity to receive and the outstanding request quantity.
		/// </summary>
		public bool IsDamagedNotShort =>
			DamagedQty.GetValueOrDefault() > 0 && (QtyToReceive.GetValueOrDefault() - ReceivedQty.GetValueOrDefault()) <= 0 &&
			(NotReceivedPORQty.GetValueOrDefault() - ReceivedQty.GetValueOrDefault()) <= 0;

		public List<BrandDto> SelectedBrands => Model.Brands;

		public List<NameDescriptionDto> SelectedCategories => Model.Categories;

		public ObservableCollection<TagModel> Tags { get => Model.Tags; set { Model.Tags = value; RaisePropertyChanged(() => Tags); } }

		public bool HasChannels
		{
			get => _hasChannels;
			set => SetProperty(() => HasChannels, ref _hasChannels, value);
		}

		/// <summary>
		/// The marker wizard result that refers to this line: the wizard is reopened for a line by
		/// the line's unique identifier.
		/// </summary>
		public OMS.Domain.Models.ProductionRequest.ItemMarkerWizardResultModel ResultItemMarker => Model == null
			? null
			: new OMS.Domain.Models.ProductionRequest.ItemMarkerWizardResultModel { ItemUniqueIdentifier = Model.UniqueIdentifier };

		public override List<OrderDescriptionModel> Descriptions { get => Model.Descriptions; set => SetProperty(() => Descriptions, () => Model.Descriptions, Model, value); }

		public bool HasUomExtendedSettings
		{
			get => _hasUomExtendedSettings;
			set
			{
				_hasUomExtendedSettings = value;
				RaisePropertyChanged(() => HasUomExtendedSettings);
			}
		}

		public decimal? SubtotalAmount => Model.SubtotalAmount;
		/// <summary>
		/// The subtotal calculation writes through this explicit interface member, while the public
		/// property stays read-only.
		/// </summary>
		decimal? ICalculateSubtotalBase.SubtotalAmount { get => Model.SubtotalAmount; set => Model.SubtotalAmount = value; }

		public string SubtotalDescription => Model.SubtotalDescription;

		public bool IsSubtotal
		{
			get => Model.IsSubtotal;
			set => SetProperty(() => IsSubtotal, () => Model.IsSubtotal, Model, value);
		}
		 
		public OrderItemGroupMode OrderItemGroupMode { get; set; }

        /// <summary>
        /// This line type never asks to be skipped when subtotals are summed.
        /// </summary>
        public bool SkipSubTotal => false;

		public bool LotNumberedItem => SelectedItem?.AdditionalInfo?.LotNumberedItem ?? false;

		/// <summary>
		/// The lot label of the line, built from the receipt packing items of this line
		/// (same rule as ItemReceiptItemDto.CreateLotNumber).
		/// </summary>
		public string LotNumber
		{
			get
			{
				// A throwaway DTO carrying only the line's Id and unique identifier (Guid.Empty
				// with no model) lets its lot rule be reused; the label is rebuilt on every read
				// from the parent's current packing items.
				var line = new OMS.Models.Shared.ItemReceipt.ItemReceiptItemDto { Id = Model?.Id, UniqueIdentifier = Model?.UniqueIdentifier ?? Guid.Empty };
				line.CreateLotNumber(ParentViewModel?.PackingItems);
				return line.LotNumber;
			}
		}

		/// <summary>
		/// The scan log this line was created from; a scan log already on the line takes priority.
		/// </summary>
		public OMS.Models.Shared.ScanLogHistory.ScanExceptionDto ScanLog { get; set; }

		public decimal? TotalAmount => Amount;

		#region dimension group entry
		
		/// <summary>
		/// A line heads a dimension group as soon as its model carries one.
		/// </summary>
		public bool IsDimensionGroupHeader => DimensionsGroup != null;
		
		public DimensionGroupModel DimensionsGroup => Model.DimensionsGroup;
		
		public bool IsDimensionGroupItem { get => Model.IsDimensionGroupItem; set { Model.IsDimensionGroupItem = value; RaisePropertyChanged(() => IsDimensionGroupItem); } }

		#endregion dimension group entry
		
		#region Area

		public ObservableCollection<NameDescriptionDto> DynamicDictionaryAreas
		{
			get => _dynamicDictionaryAreas;
			set
			{
				_dynamicDictionaryAreas = value;
				RaisePropertyChanged(() => DynamicDictionaryAreas);
			}
		}
		
		public NameDescriptionDto SelectedArea => Model.DynamicDictionaryArea;
		#endregion
		
		public override ValidationResult Validate()
		{
			// A placeholder line with no entered quantity never fails validation.
			if (IsEmptyItem)
			{
				return ValidationResult.Successful;
			}

			return base.Validate();
		}

		public bool IsValid()
		{
			// Unhandled errors fail first; otherwise the line also needs PalletsLotsQtyIsValid,
			// which stays false until CheckScannedQty has run.
			if (HasUnhandledErrors)
				return false;

			return !HasErrors && PalletsLotsQtyIsValid;
		}

		public void CheckScannedQty()
		{
			// This local hides the ScannedQty property: it is the parent's pallet total for this
			// line, not the model's scanned quantity.
			decimal ScannedQty = this.ParentViewModel.TotalPalletQty(this);
			
			// Lot-numbered items need pallets to match the received quantity exactly, while other
			// items may hold less on pallets; for example 10 received and 8 on pallets is invalid
			// for a lot item and valid otherwise.
			PalletsLotsQtyIsValid = LotNumberedItem ? ScannedQty == ReceivedQty.GetValueOrDefault() : ScannedQty <= ReceivedQty.GetValueOrDefault();
		
			// Valid when the pallet total equals the received quantity (null counting as 0), or
			// when nothing is received yet but something is on pallets; for example a null
			// quantity with 0 on pallets is valid.
			ScannedQtyIsValid = ReceivedQty == null && ScannedQty > 0 ||
			ScannedQty == ReceivedQty.GetValueOrDefault();

			RaisePropertyChanged(() => ScannedQtyIsValid);
			RaisePropertyChanged(() => PalletsLotsQtyIsValid);
		}
		
		public void CheckDisableStates()
		{
			// Sets both flags from the receipt type alone, without looking at the receipt status.
			IsDisableReceiveValidatoin = ParentViewModel.Model.Type == ItemReceiptType.Return;
			IsDisableReturnValidation = ParentViewModel.Model.Type == ItemReceiptType.Receive;
		}

		public bool CanDelete()
		{
			// Lines linked to CLT can never be deleted.
			if (LinkedToCLT)
			{
				return false;
			}

			if (ParentViewModel.Status == ItemReceiptStatus.Processed)
			{
				return false;
			}

			// Once the receipt leaves editing, saved lines are locked, while lines that were never
			// saved can still be removed.
			if (ParentViewModel.Status != ItemReceiptStatus.Editing
				&& Model != null
				&& Model.Id.HasValue
			)
			{
				return false;
			}

			return true;
		}

		public void SetReceivedQty(decimal? value, bool raiseLotsValidation)
		{
			// The cascade only runs when the value actually changes; an unchanged value only
			// refreshes the parent's totals.
			if (SetProperty(() => ReceivedQty, () => Model.Qty, Model, value))
			{
				// The first quantity on a placeholder line turns it into a real line: validation
				// is switched on, the flag is cleared without a change notification, and the
				// parent is asked for a new empty line.
				if (IsEmptyItem)
				{
					InitValidationManager();
					ValidationManager.Enabled = DefaultValidationMode;
					_isEmptyItem = false;
					ParentViewModel?.CheckAddNewEmptyOrderItem();
				}
				// The amount is recomputed first from the new quantity, so the parent totals and
				// drop-ship profit below see it.
				UpdateAmount();
				Validate(() => DamagedQty);
				Validate(() => SelectedLocation);
				RaisePropertyChanged(() => NotNeedShowItemLocation);
				RaisePropertyChanged(() => NotNeedToValidateItemLocation);
				RaisePropertyChanged(() => AssemblyOrderWarning);
				ParentViewModel?.RaiseCanExecuteChanged();
				// Case and pallet figures are derived again from the new quantity before the
				// pallet/lot check reads the result.
				CalculateCasesByQty();
				CheckScannedQty();
				// In drop-ship mode the sale total and profit follow the quantity; the amount's
				// own profit update already ran inside UpdateAmount.
				if (ParentViewModel?.IsDropShipMode ?? false)
				{
					UpdateTotalPrice();
					UpdateNetProfit();
				}

				ParentViewModel?.SetTotalUnitQtyBulk(value);
				// Passing false lets a caller change the quantity without marking the lots for
				// re-checking.
				if (raiseLotsValidation)
				{
					CheckLotsAfterChangeQty = true;
				}
				RaisePropertyChanged(() => CanShowLots);
				RaisePropertyChanged(() => ShowLotsQtyError);
			}
			else
			{
				ParentViewModel.UpdateTotal();
			}
			// The case and pallet warnings are refreshed whether or not the quantity changed.
			RaisePropertyChanged(() => WarningsCasePack);
			RaisePropertyChanged(() => WarningsPallet);
		}

		/// <summary>
		/// Fills the line from a model and its item; model must not be null, since notes are
		/// initialised on it before any null check, and ParentViewModel must already be set.
		/// </summary>
		public void Map(
			ItemReceiptItemModel model,
			SellingItemModel item,
			bool autoFillReceiveQty = false,
			bool initValidation = true
		)
		{
			// Notes are prepared before the model is assigned, so bindings on Notes find a list.
			model.TryInitOrderNotes(BusinessObjectType.ItemReceiptItem, string.Empty);
			Model = model;
			
			// Receive rules are off on returns and on processed receipts, and return rules are off
			// on receipts and on processed receipts.
			IsDisableReceiveValidatoin = ParentViewModel.Model.Type == ItemReceiptType.Return
										 || ParentViewModel?.Status == ItemReceiptStatus.Processed;
			IsDisableReturnValidation = ParentViewModel.Model.Type == ItemReceiptType.Receive
										|| ParentViewModel?.Status == ItemReceiptStatus.Processed;
			
			// The maximum-quantity rule applies only to editable receive lines that come from a
			// transfer order item.
			IsDisableMaxQtyValidatoin = IsDisableReceiveValidatoin
										|| ParentViewModel?.Status == ItemReceiptStatus.Processed
										|| Model.TransferOrderItemId == null;
			
			CheckDisableStates();

			if (model != null)
			{
				_isEmptyItem = false;

				// The item's SKU and display name are copied onto the model; with a null item both
				// become null.
				model.ItemSku = item?.AdditionalInfo?.SKUNumber;
				model.ItemName = item?.DisplayName;
			}

			if (item != null)
			{
				IsHeader = item.IsHeader;
			}
			
			// Callers that pass false keep the current validation manager state.
			if (initValidation)
			{
				InitValidationManager();
				ValidationManager.Enabled = DefaultValidationMode;
			}

			RaisePropertyChanged(() => SelectedItem);

			TryCreateDescriptions();
			TryCreateNotes(new List<OrderNoteModel>());

			if (Model != null)
			{
				Model.IsHeader = item?.IsHeader ?? false;
				if (ParentViewModel.Model.Type == ItemReceiptType.Receive)
				{
					// New lines, or any line while the receipt is being edited, take the remaining
					// PO quantity, clamped at zero; for example 100 ordered and 120 received gives
					// 0, not −20.
					if ((Model.Id == null || ParentViewModel.Status == ItemReceiptStatus.Editing) && PurchaseOrderId != null)
					{
						var remainingQty = Model.PurchaseOrderItemQty.GetValueOrDefault() - Model.PurchaseOrderItemReceivedQty.GetValueOrDefault();
						QtyToReceive = remainingQty < 0 ? 0: remainingQty;
					}
					else if (ParentViewModel.Status == ItemReceiptStatus.Processing)
					{
						// A processing receipt shows the full PO quantity as the quantity to
						// receive.
						QtyToReceive = Model.PurchaseOrderItemQty;
					}
					OriginalQty = Model.FromProduction ? Model.Qty : Model.PurchaseOrderItemQty;
					// SelectedItem is read here without a null check, so a receive line must carry
					// an item by this point.
					var hideOnItemReceipt = SelectedItem.AdditionalInfo?.HideOnItemReceipt ?? false;
					// Saved lines, headers, hidden items and auto-fill keep the model quantity; in
					// this branch the receipt is always a Receive, so the ternary yields
					// Model.Qty, and the assignment runs the full SetReceivedQty cascade.
					if (autoFillReceiveQty || Model.Id != null || IsHeader || hideOnItemReceipt)
					{
						ReceivedQty = ParentViewModel.Model.Type == ItemReceiptType.Receive ? Model.Qty : QtyToReceive;
					}
					else
					{
						// Otherwise the quantity is cleared so the user enters it, except that an
						// explicit zero is kept.
						if (ReceivedQty != 0)
						{
							ReceivedQty = null;
						}
					}

					// Only new lines or lines without an amount get one computed; a saved amount
					// is shown as stored and only the totals are refreshed.
					if (Model.Id == null || Model.Amount == null)
					{
						UpdateAmount();
					}
					else
					{
						RaisePropertyChanged(() => Amount);
						ParentViewModel.UpdateTotal();
					}

					// The item's default location only fills an empty location; a chosen location
					// is never replaced.
					if (SelectedLocation == null)
					{
						if (item?.AdditionalInfo?.DefaultLocation != null)
						{
							SelectedLocation = item?.AdditionalInfo?.DefaultLocation;
						}
					}
				}
				else
				{
					// Non-receive lines compare against the stock quantity; a return keeps the
					// model quantity, and other types default an empty quantity to the stock
					// quantity.
					OriginalQty = Model.QtyInStock;
					if (ParentViewModel.Model.Type == ItemReceiptType.Return)
					{
						ReturnQty = Model.Qty;
					}
					else
					{
						if (ReturnQty == null)
						{
							ReturnQty = OriginalQty;
						}
					}


					if (Model.Id == null || Model.Amount == null)
					{
						UpdateAmount();
					}
					else
					{
						RaisePropertyChanged(() => Amount);
						ParentViewModel.UpdateTotal();
					}
				}
			}

			// Units of measure are offered only when the item has a unit.
			CanUseUnitsOfMeasure = SelectedItem?.UnitOfMeasure != null;

			// The item's unit is only a default; assigning it starts an unawaited
			// SetUnitOfMeasure, which converts nothing unless an earlier unit is remembered.
			if (SelectedUnitOfMeasure == null)
			{
				SelectedUnitOfMeasure = SelectedItem?.UnitOfMeasure;
			}

			CanChangeItem = false;
			UpdateTotalPrice();
			UpdateNetProfit();
			HasUomExtendedSettings = SelectedItem?.AdditionalInfo is { HasUomExtendedSettings: true };
	
			// Notify UI items receive an item model. So that we can disable some validation
			RaisePropertyChanged(() => NotNeedShowItemLocation);
			RaisePropertyChanged(() => NotNeedToValidateItemLocation);
			RaisePropertyChanged(() => ReceivedQty);
			ParentViewModel?.RaiseCanExecuteChanged();
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Passes when no location is needed and on receipts; a return needs a location with at
		/// least the return quantity available, a null return counting as 0; for example 5
		/// available against 6 to return fails.
		/// </summary>
		protected bool ValidateLocation()
		{
			if (NotNeedShowItemLocation)
			{
				return true;
			}

			if (ParentViewModel.Model.Type == ItemReceiptType.Receive)
			{
				return true;
			}

			if (SelectedLocation == null)
			{
				return false;
			}

			if (SelectedLocation != null)
			{
				return SelectedLocation.AvailableInStock >= ReturnQty.GetValueOrDefault();
			}

			return false;
		}

		private async Task<bool> SearchItemsByNameAsync(SearchFilterModel filter)
		{
			// Items are searched within the receipt's vendor and warehouse.
			var items = await _itemService.SearchItemsOrderReceipt(
				filter,
				ParentViewModel.SelectedVendor?.Id,
				ParentViewModel.Warehouse?.Id
			);

			// A first page (Skip 0) replaces the list and later pages append; the result tells
			// whether this page found anything.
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
			// The parent's busy state covers the dialog; the command always reports success.
			ParentViewModel.Wait(true);
			await _archiveItemManager.AddNewItem(new ArchiveItemOpenDialogParam
			{
				Search = value,
				CustomerId = ParentViewModel.SelectedVendor?.Id,
				WarehouseId = ParentViewModel.Warehouse?.Id,
				UnitOfMeasureBusinessObjectType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.ItemReceipt
			});
			ParentViewModel.Wait(false);

			return true;
		}

		
		protected async Task<bool> OpenArchiveItemsDialog(string search)
		{
			return await _archiveItemManager.OpenAddItemDialog(new ArchiveItemOpenDialogParam
			{
				Search = search,
				CustomerId = ParentViewModel.SelectedVendor?.Id,
				WarehouseId = ParentViewModel.Warehouse?.Id,
				UnitOfMeasureBusinessObjectType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.ItemReceipt
			});
		}

		protected void AddSearchResultFromArchiveEventHandler(object sender, AddItemFromArchiveResultEventArgs e)
		{
			// The returned task is discarded, so the handler does not wait for the item to be
			// added.
			_ = AddSearchResultFromArchive(e.Data);
		}
		
		protected async Task<bool> AddSearchResultFromArchive(AddItemFromArchiveResult result)
		{
			return await this.AddSearchResultFromArchiveToOrderItem(result);
		}

		protected override void AttachEvents()
		{
			// AttachEvents and DestroyInternal must use the same handler, so the subscription is
			// removed when the line is destroyed.
			_archiveItemManager?.AddSearchResultFromArchive.Add(AddSearchResultFromArchiveEventHandler);
		}
		
		protected override void DestroyInternal()
		{
			_archiveItemManager?.AddSearchResultFromArchive.Remove(AddSearchResultFromArchiveEventHandler);
			
			base.DestroyInternal();
		}

		private void CheckVendorDescription()
		{
			// An unchanged description leaves the vendor-description flag untouched.
			if (IsDescriptionChanged)
			{
				// The user is asked only when linking is enabled but not automated; with
				// automation the flag is set without asking, and with neither it stays as it was.
				if (ParentViewModel.LinkItemDescriptionToVendor && !ParentViewModel.AutomateLinkingItemDescriptionToVendor)
				{
					IsVendorDescriptionSet = _messageDialog.Show(
											Resources.Dictionary.m_wantToSetVendorDescription,
											MessageType.Question,
											MessageBoxButton.YesNo
										) == MessageBoxResult.Yes;
				}

				if (ParentViewModel.AutomateLinkingItemDescriptionToVendor)
				{
					IsVendorDescriptionSet = true;
				}
			}
		}

		private void ShowPurchaseOrder()
		{
			// Lines without a PO have nothing to open.
			if (!PurchaseOrderId.HasValue)
			{
				return;
			}

			_transactionNavigationHelper.OpenTransaction(
				BusinessObjectType.PurchaseOrder,
				PurchaseOrderId
			).Forget();
		}

		protected override SellingItemModel GetSelectedItemModel()
		{
			return SelectedItem;
		}

		private async Task<bool> LoadLocationItemsByName(SearchFilterModel filter)
		{
			IList<InventoryLocationDto> locations;
			// Receipts search locations for receiving; returns search locations holding the item,
			// passing item id 0 when no item is chosen, plus the PO item.
			if (ParentViewModel.Model.Type == ItemReceiptType.Receive)
			{
				locations =
					await _inventoryLocationsManager.SearchForReceive(filter, SelectedItem?.Id,
						SelectedUnitOfMeasure?.Id, ParentViewModel.Warehouse?.Id);
			}
			else
			{
				locations = await _inventoryLocationsManager.SearchForReturn(
					filter,
					SelectedItem?.Id ?? 0,
					SelectedUnitOfMeasure?.Id,
					ParentViewModel.Warehouse?.Id,
					PurchaseOrderItemId,
					null);
			}
	
			// The selected location is swapped for the matching instance in the results, so a
			// selection not in the returned page becomes null.
			SelectedLocation = locations.FirstOrDefault(x => x.Id == SelectedLocation?.Id);
			
			// Same paging rule as the item search: Skip 0 replaces, later pages append.
			if (filter.Skip == 0)
			{
				Locations = new ObservableRangeCollection<InventoryLocationDto>(locations);
			}
			else
			{
				Locations.AddRange(locations);
			}

			return locations.Any();
		}

		public override Task SetItem(SetItemModel item)
		{
			// Only assigns the item; none of the unit, validation or scan-log setup of the other
			// overload runs.
			SelectedItem = item.Item;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Fills the line from a picked or scanned item: master items go through the group grid
		/// with their child receipts, other items are placed in the grid, then validation, unit,
		/// scan log and dimension group are set and an earlier line may be received.
		/// </summary>
		public async Task<bool> SetItem(
			SellingItemModel previousItem,
			ScanExceptionDto scanLog = null,
			DimensionGroupModel dimensionGroup = null
		)
		{
			SelectedItem = previousItem;

			if (ParentViewModel is ItemReceiptViewModel vm)
			{
				if (SelectedItem?.AdditionalInfo?.ItemParentType == ItemParentType.MasterItem)
				{
					// A child receipt matching the line's existing scan log replaces the master
					// item when one is found.
					if (ScanLog != null)
					{
						var matchedItem = SelectedItem?.ChildItemReceipts.FirstOrDefault(x => x?.ScanExceptionId.Equals(ScanLog.ScanExceptionId) == true);
						if (matchedItem != null) 
							SelectedItem = matchedItem;
					}
					
					// Requires the receipt to have a selected vendor, since its id is read through
					// a null-forgiving operator.
					var additionalInfo = await _itemService.GetAdditionalInfoByItemId(SelectedItem!.Id, ParentViewModel!.SelectedVendor!.Id, ParentViewModel.Warehouse?.Id);
					if (additionalInfo != null)
					{
						SelectedItem.AdditionalInfo = additionalInfo;
						var item = vm.EditGridViewModel.SetItem(this);

						// When the grid does not return a group line, or the group opens in its
						// own window, the method stops with false and the validation, unit and
						// scan-log setup below is skipped.
						if (item is not ItemReceiptGroupItemViewModel groupViewModel)
							return await Task.FromResult(false);
						if (groupViewModel.GroupViewModel.DisplayInNewWindow)
							return await Task.FromResult(false);
						scanLog.ItemReceipt = Model;
						
						foreach (var subItem in SelectedItem.ChildItemReceipts)
						{
							var matchedId = (ScanLog ?? scanLog).ScanExceptionId;
							var matchedItemMaster = SelectedItem?.ChildItemReceipts.FirstOrDefault(x => x.ScanExceptionId == matchedId);
							if (matchedItemMaster != null) 
								subItem.Id = matchedItemMaster.Id;
						}

						// The group's child lines are refreshed and its selected receive is
						// cleared.
						groupViewModel.GroupViewModel.ChildOrderItems.Refresh();
						groupViewModel.GroupViewModel.SelectedReceive = null;
					}
				}
				else
				{
					// Non-master items are placed in the grid as a single line.
					SelectedItem = previousItem;
					vm.EditGridViewModel.SetItem(this);
				}
			}

			// The same unit is passed as old and new, so UpdateItemInfo converts nothing: it only
			// marks the receipt changed and remembers the unit.
			UnitOfMeasureDto previousUnitOfMeasure = SelectedUnitOfMeasure;
			InitValidationManager(false);
			ValidationManager.Enabled = DefaultValidationMode;

			await UpdateItemInfo(previousUnitOfMeasure, SelectedUnitOfMeasure);

			// A scan log already on the line is kept; the new one only fills an empty slot.
			if (ScanLog == null)
			{
				ScanLog = scanLog;
			}

			if (ScanLog != null)
			{
				Model.ScanLog = ScanLog;
			}
			
			RaisePropertyChanged(() => ManufacturerPartNumber);
			CheckDisableStates();

			// A dimension group passed in makes the line a member of that group.
			if (dimensionGroup is not null)
			{
				Model.DimensionsGroup = dimensionGroup;
				Model.IsDimensionGroupItem = true;
				RaisePropertyChanged(() => DimensionsGroup);
			}
			
			RaisePropertyChanged(() => NotNeedShowItemLocation);
			RaisePropertyChanged(() => NotNeedToValidateItemLocation);
			RaisePropertyChanged(() => IsExportedItem);
			RaisePropertyChanged(() => SelectedLocation);
			RaisePropertyChanged(() => Descriptions);
			RaisePropertyChanged(() => SelectedBrands);
			RaisePropertyChanged(() => SelectedCategories);
			RaisePropertyChanged(() => IsDimensionGroupHeader);
			RaisePropertyChanged(() => DimensionsGroup);
			RaisePropertyChanged(() => IsDimensionGroupItem);
			CheckDisableStates();
			
			// Auto receive line above
			await ReceiveAboveSelectedItem(ScanLog, scanLog, Model.UniqueIdentifier);
			
			return true;
		}

		/// <summary>
		/// After a scanned item is set on the line, the nearest line above with the same item and
		/// no received quantity yet takes the scanned quantity, so the scan receives that line.
		/// Nothing happens without a scan.
		/// </summary>
		private Task ReceiveAboveSelectedItem(ScanExceptionDto lineLog, ScanExceptionDto scanLog, Guid lineIdentifier)
		{
			// The newly passed scan log is preferred over the one already on the line; without
			// either, or without an item, nothing happens.
			var log = scanLog ?? lineLog;
			if (log == null || ParentViewModel == null || SelectedItem?.Id == null)
			{
				return Task.CompletedTask;
			}

			var lines = ParentViewModel.OrderItems;
			// IndexOf returns −1 when the line is not in the list, and the loop then does not run.
			var index = lines.IndexOf(lines.FirstOrDefault(x => x.Model?.UniqueIdentifier == lineIdentifier));

			// Walks upward and stops at the first match; for example above this line, A (item 7,
			// no quantity) then B (item 7, quantity 3): B is skipped and A takes the scanned
			// quantity.
			for (var i = index - 1; i >= 0; i--)
			{
				var line = lines[i];
				if (!line.IsEmptyItem && line.SelectedItem?.Id == SelectedItem.Id && line.ReceivedQty == null)
				{
					// Assigned through ReceivedQty, so the full recalculation cascade runs on that
					// line.
					line.ReceivedQty = log.ScannedQty;
					break;
				}
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Returns the converted values, or null when no conversion happened (no new unit, no known
		/// previous unit, or the same unit id).
		/// </summary>
		private async Task<UomItemReceiptLineItem> UpdateItemInfo(UnitOfMeasureDto oldMeasure, UnitOfMeasureDto newMeasure, bool doNotUpdateQty = false)
		{
			// Every call marks the receipt changed, even when nothing is converted.
			ParentViewModel.IsChanged = true;
			if (oldMeasure != null)
			{
				_lastSelectedUnitOfMeasure = oldMeasure;
			}

			if (newMeasure != null)
			{
				if (oldMeasure == null)
				{
					oldMeasure = _lastSelectedUnitOfMeasure;
				}

				if (oldMeasure != null && oldMeasure.Id != newMeasure.Id)
				{
					// All quantities and the cost are sent with the new unit id, and the old unit
					// travels separately as the source of the conversion.
					var updatedValue = await _itemReceiptService.ConvertMeasures(
						new UomItemReceiptLineItem
						{
							UnitOfMeasureId = newMeasure.Id,
							ItemCost = ItemCost,
							OriginalQty = OriginalQty,
							ReceivedQty = ReceivedQty,
							POReceivedQty = POReceivedQty,
							ReturnQty = ReturnQty,
							NotReceivedPORQty = NotReceivedPORQty,
							NotReceivedToStockQty = NotReceivedToStockQty,
							AssemblyOrderQty = AssemblyOrderQty,
							PurchaseOrderItemQty = Model.PurchaseOrderItemQty,
							PurchaseOrderItemReceivedQty = Model.PurchaseOrderItemReceivedQty,
							QtyToReceive = QtyToReceive,
							ScannedQty = ScannedQty
						},
						new UomObject {UnitOfMeasureId = oldMeasure.Id}
					);
					// The cost is written before the quantities, so the amount recomputed when
					// ReceivedQty changes below uses the converted cost.
					ItemCost = updatedValue.ItemCost;
					OriginalQty = updatedValue.OriginalQty;
					POReceivedQty = updatedValue.POReceivedQty;
					NotReceivedPORQty = updatedValue.NotReceivedPORQty;
					NotReceivedToStockQty = updatedValue.NotReceivedToStockQty;
					AssemblyOrderQty = updatedValue.AssemblyOrderQty;
					Model.PurchaseOrderItemQty = updatedValue.PurchaseOrderItemQty;
					Model.PurchaseOrderItemReceivedQty = updatedValue.PurchaseOrderItemReceivedQty;
					ScannedQty = updatedValue.ScannedQty;
					QtyToReceive = updatedValue.QtyToReceive;
					// With doNotUpdateQty the entered quantity stays as typed in the old unit,
					// while cost and every other quantity are still converted.
					if (!doNotUpdateQty)
					{
						ReturnQty = updatedValue.ReturnQty;
						// ReturnQty and ReceivedQty share Model.Qty; ReceivedQty is written last,
						// so its converted value is the one kept.
						ReceivedQty = updatedValue.ReceivedQty;
					}
					RaisePropertiesChanged();
					
					return updatedValue;
				}
			}

			return null;
		}
		
		private async Task ShowUomSelectorEditDialog()
		{
			// The dialog needs both an item id and the item's unit set.
			if (SelectedItem?.Id == null || SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId == null)
			{
				return;
			}

			// The dialog reads its input from the shared view parameters under this key.
			ViewParams["InputParameter"] = new UnitOfMeasureSelectorNavigationModel
			{
				ItemId = SelectedItem.Id.Value,
				UnitOfMeasureSetId = SelectedItem.AdditionalInfo.UnitOfMeasureSetId.Value,
				BusinessObjectType = BusinessObjectType.ItemReceipt,
				CustomerId = ParentViewModel.SelectedVendor?.Id,
				SelectedUnitOfMeasure = SelectedUnitOfMeasure ?? SelectedItem?.AdditionalInfo?.UnitOfMeasure
			};

			var dialogResult = _navigationExplorer.ShowUnitOfMeasureSelectorEditDialog();
			if (dialogResult.Result == true)
			{
				var unitOfMeasureResult = dialogResult.GetOutputResult<UnitOfMeasureSelectorResult>();
				if (unitOfMeasureResult.UnitOfMeasure != null)
				{
					// A dialog answer without quantity conversion maps to doNotUpdateQty, so the
					// typed quantity stays as it is.
					await SetUnitOfMeasure(unitOfMeasureResult.UnitOfMeasure, !unitOfMeasureResult.ConvertQty);

					// Rounding up only applies to converted quantities; for example 2.4 becomes 3,
					// and the assignment runs the received-quantity cascade.
					if (unitOfMeasureResult.ConvertQty && unitOfMeasureResult.RoundUpQty)
					{
						if (ReceivedQty != null)
						{
							ReceivedQty = Math.Ceiling((decimal)ReceivedQty);
						}
					}
					
					ParentViewModel.IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Replaces the current unit's suffix on the primary description with the new unit's; for
		/// example "Bolt Box" moving from "Box" to "Case" becomes "Bolt Case". It reads
		/// SelectedUnitOfMeasure as the old unit, so it must run before the unit is switched.
		/// </summary>
		private void UpdateDescription(UnitOfMeasureDto unitOfMeasureModel)
		{
			if (unitOfMeasureModel == null || Descriptions == null || !Descriptions.Any())
			{
				return;
			}

			// Throws when descriptions exist but none is of the Primary type.
			var description = Descriptions.First(c => c.DescriptionType == DefaultItemDescriptionType.Primary);
			if (SelectedUnitOfMeasure != null && !string.IsNullOrEmpty(SelectedUnitOfMeasure.Description))
			{
				if (description.Text?.EndsWith(SelectedUnitOfMeasure.Description)??false)
				{
					description.Text =
						description.Text.Substring(0, description.Text.LastIndexOf(SelectedUnitOfMeasure.Description))
							.TrimEnd();
				}
			}

			if (!string.IsNullOrEmpty(unitOfMeasureModel.Description))
			{
				description.Text = description.Text + " " + unitOfMeasureModel.Description;
			}
		}

		private async Task<bool> SearchUnitsOfMeasure(SearchFilterModel filter)
		{
			// Units are searched within the item's unit set by name, using the filter's paging.
			IList<UnitOfMeasureDto> models = 
				await _unitOfMeasureManager.SearchBySetIdWithoutCustom(
					new UnitOfMeasureFilter 
					{ 
						UnitOfMeasureSetId = SelectedItem?.AdditionalInfo?.UnitOfMeasureSetId,
						Name = filter.Search,
						Skip = filter.Skip,
						Take = filter.Take
					}
				);

			// Skip 0 replaces the list and later pages append.
			if (filter.Skip == 0)
			{
				UnitOfMeasures = new ObservableRangeCollection<UnitOfMeasureDto>(models);
			}
			else
			{
				UnitOfMeasures.AddRange(models);
			}

			return models.Any();
		}

		protected virtual void UpdateAmount()
		{
			ParentViewModel.IsChanged = true;
			// The quantity is the received one on receipts and the returned one otherwise, null
			// counting as 0.
			var qty = ParentViewModel.Model.Type == ItemReceiptType.Receive
				? ReceivedQty.GetValueOrDefault()
				: ReturnQty.GetValueOrDefault();

			// Amount is cost times quantity with midpoint values rounded to even; for example a
			// cost of 2.5 and a quantity of 3 gives 7.5 before rounding. It is written to the
			// model directly, so the Amount setter does not back-calculate the cost.
			var amount = ItemCost.GetValueOrDefault() * qty;
			Model.Amount = RoundHelper.RoundTotal(amount, MidpointRounding.ToEven);
			RaisePropertyChanged(() => Amount);
			Validate(() => Amount);
			if(ParentViewModel.IsDropShipMode)
			{
				UpdateNetProfit();
			}
			ParentViewModel.UpdateTotal();
		}

		protected virtual void UpdateItemCost()
		{
			ParentViewModel.IsChanged = true;
			// A null or zero quantity divides by 1, so the cost becomes the whole amount.
			var quantity = ParentViewModel.Model.Type == ItemReceiptType.Receive
				? (ReceivedQty is decimal receivedQty && receivedQty != 0 ? receivedQty : 1)
				: (ReturnQty is decimal returnQty && returnQty != 0 ? returnQty : 1);

			// For example an amount of 30 over a quantity of 4 gives a unit cost of 7.5, rounded
			// away from zero and written straight to the model so the amount is not recomputed
			// from the rounded cost.
			var rate = Amount.GetValueOrDefault() / quantity;
			Model.ItemCost = RoundHelper.RoundRate(rate, MidpointRounding.AwayFromZero);
			RaisePropertyChanged(() => ItemCost);
			Validate(() => ItemCost);
			if(ParentViewModel.IsDropShipMode)
			{
				UpdateNetProfit();
			}
			ParentViewModel.UpdateTotal();
		}

		private void UpdateSalePrice()
		{
			if (ParentViewModel == null || ParentViewModel.IsNonDropShip)
			{
				return;
			}

			// Average sale rate is the total price divided by the received quantity, or by 1 when
			// it is null or zero.
			var qty = ReceivedQty is decimal receivedQty && receivedQty != 0 ? receivedQty : 1;
			Model.SaleOrderItemAvgRate = RoundHelper.RoundRate(TotalPrice.GetValueOrDefault() / qty, MidpointRounding.AwayFromZero);
			RaisePropertyChanged(() => SaleOrderItemAvgRate);
			ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.TotalSales);
			Validate(() => SaleOrderItemAvgRate);
		}
		
		private void UpdateTotalPrice()
		{
			if (ParentViewModel == null || ParentViewModel.IsNonDropShip)
			{
				return;
			}
			
			// Sale total is the average rate times the received quantity, nulls counting as 0; for
			// example 12.5 × 8 gives 100.
			_totalPrice = RoundHelper.RoundTotal(SaleOrderItemAvgRate.GetValueOrDefault() * ReceivedQty.GetValueOrDefault(), MidpointRounding.AwayFromZero);
			RaisePropertyChanged(() => TotalPrice);
			ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.TotalSales);
			Validate(() => TotalPrice);
		}
		
		private void UpdateNetProfit()
		{
			if (ParentViewModel == null || ParentViewModel.IsNonDropShip)
			{
				return;
			}

			// The company setting decides whether profit is shown as margin or as markup on the
			// same total and amount.
			if (IsMarginFlow)
			{
				_netProfit = CustomerPriceHelper.CalculateMargin(
					TotalPrice.GetValueOrDefault(),
					Amount.GetValueOrDefault()
				); 
			}
			else
			{
				_netProfit = CustomerPriceHelper.CalculateMarkup(
					TotalPrice.GetValueOrDefault(),
					Amount.GetValueOrDefault()
				); 
			}

			if (TotalPrice.HasValue)
			{
				if (Amount.HasValue)
				{
					// Net is the sale total minus the cost amount, forced to 0 when either is
					// zero, and left unchanged when either is missing; for example 120 − 100 gives
					// 20.
					var net = TotalPrice.Value == 0 || Amount.Value == 0
						? 0
						: (TotalPrice.Value - Amount.Value);

					Net = RoundHelper.RoundRate(net, MidpointRounding.AwayFromZero);
				}
			}
			RaisePropertyChanged(() => NetProfit);
			Validate(() => NetProfit);
			ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.TotalNetPercent);
			ParentViewModel?.RaisePropertyChanged(() => ParentViewModel.TotalNet);
		}

		public void TryCreateDescriptions()
		{
			// With an item, descriptions are initialised from its primary, secondary and default
			// description type; without one they are cleared.
			if (SelectedItem != null)
			{
				Model.TryInitOrderDescriptions(
					BusinessObjectType.ItemReceiptItem,
					SelectedItem.Description,
					SelectedItem.SecondaryDescription,
					SelectedItem.DefaultDescriptionType
				);
			}
			else
			{
				Descriptions = null;
			}

			RaisePropertyChanged(nameof(Descriptions));
		}

		public void TryCreateNotes(IList<OrderNoteModel> notes)
		{
			if (SelectedItem!= null)
			{
				// An empty list initialises notes from the item's internal note; otherwise the
				// given notes are added. Map always passes an empty list.
				if (notes.Count == 0)
				{
					Model.TryInitOrderNotes(
						BusinessObjectType.ItemReceiptItem,
						SelectedItem?.InternalNote
					);
				}
				else
				{
					foreach (var note in notes)
					{
						Model.Notes.AddNote(note);
					}
				}
			}
			else
			{
				// With no item, the notes are cleared.
				Model.Notes?.Clear();
			}

			RaisePropertyChanged(nameof(Notes));
		}

		private void ShowCaseAllocation()
		{
			ParentViewModel.ShowCaseAllocation(this);
		}
		
		private void OpenCustomerPriceHistory()
		{
			ParentViewModel.OpenCustomerPriceHistory(this);
		}
		
		private async Task ShowDamagedItem()
		{
			if (ParentViewModel != null)
			{
				// The grade of the chosen damage record is copied onto the line; no record leaves
				// the grade as it was.
				var selectDamageRecord = await ParentViewModel.AddDamagedItem(this);

				if (selectDamageRecord != null)
				{
					Model.Grade = selectDamageRecord.Grade;
				}
			}
		}
		
		public async Task<bool> CreateItem(SellingItemModel item, ScanExceptionDto log, bool needToAddDescription = false)
		{
			// When asked, the scan log's texts overwrite the passed item's descriptions before the
			// item is set.
			if (needToAddDescription)
			{
				item.Description = log.ExceptionLog;
				item.SecondaryDescription = log.SecondaryLog;
			}
			// The item is put on the model first, so the SelectedItem assignment inside SetItem
			// finds no change to notify.
			Model.Item = item;
			await SetItem(item, log);
			return true;
		}


		private async Task<UomItemReceiptLineItem> PostUpdateSelectedUom(UnitOfMeasureDto oldMeasure, bool doNotUpdateQty = false)
		{
			// After conversion, case and pallet figures are derived again from the converted
			// quantity and the new unit.
			var defaultIsPackResult = await UpdateItemInfo(oldMeasure, SelectedUnitOfMeasure, doNotUpdateQty);
			
			RaisePropertyChanged(() => IsCasedUom);
			CalculateCasesByQty();
			RaisePropertyChanged(() => WarningsCasePack);
			RaisePropertyChanged(() => WarningsPallet);
			RevalidateCases();

			return defaultIsPackResult;
		}

		private void DeleteSubtotal()
		{
			// The subtotal flag and description are cleared, then the parent recomputes its
			// subtotal amounts.
			IsSubtotal = false;
			Model.SubtotalDescription = null;
			ParentViewModel.CalculateSubtotalAmount();
		}

		private async Task<bool> SearchAreasByName(SearchFilterModel filter)
		{
			// Areas come from the dynamic dictionary of Area type, searched by name without
			// paging.
			var areasData = (await _dynamicDictionaryService.SearchItems(new DynamicDictionaryItemFilter()
			{
				Name = filter.Search, DictionaryType = DynamicDictionaryType.Area
			}))?.ToArray();

			var areas = areasData?.Select(x => new NameDescriptionDto()
			{
				Id = x.Id,
				Name = x.Value,
				Description = x.Description
			}).ToList();

			// Each search replaces the whole area list.
			DynamicDictionaryAreas = new ObservableRangeCollection<NameDescriptionDto>(areas);

			return areasData != null && areasData.Any();
		}
		
		private async Task ShowAddLotInternal()
		{
			if (ParentViewModel != null)
				await ParentViewModel.ShowAddLot(this);
		}

		public SimpleAsyncDelegateCommand OpenCartonCBMSelectorCommand
		{
			get
			{
				return GetAsyncCommand<SimpleAsyncDelegateCommand>(
					() => OpenCartonCBMSelectorCommand,
					OpenCartonCBMSelector
				);
			}
		}

		/// <summary>
		/// Both case flags test the same unit property.
		/// </summary>
		public bool IsCasedUom => SelectedUnitOfMeasure?.IsCased == true;

		public bool IsUomBasedCase => SelectedUnitOfMeasure?.IsCased == true;
		
		/// <summary>
		/// Warns when the case count is fractional; for example 2.5 cases warns, 3 does not.
		/// </summary>
		public bool WarningsCasePack => CasePack is not null && Math.Round(CasePack.Value) != CasePack.Value;

		/// <summary>
		/// Same test for the pallet count.
		/// </summary>
		public bool WarningsPallet => NumberOfPallets is not null && Math.Round(NumberOfPallets.Value) != NumberOfPallets.Value;

		/// <summary>
		/// Lots are only offered on real, non-header receive lines that have an item, a parent and
		/// a received quantity of zero or more.
		/// </summary>
		public virtual bool CanShowLots
		{
			get
			{
				if(IsEmptyItem)
				{
					return false;
				}
				
				if (IsHeader)
				{
					return false;
				}

				if (SelectedItem == null)
				{
					return false;
				}
				
				if (ParentViewModel == null)
				{
					return false;
				}

				if (ParentViewModel.Type == ItemReceiptType.Return)
				{
					return false;
				}
				
				if (ReceivedQty == null || ReceivedQty < 0)
				{
					return false;
				}
				
				return true;
			}
		}

		/// <summary>
		/// Pallet total for this line, or 0 when the line has no parent.
		/// </summary>
		public decimal LotsQty => ParentViewModel?.TotalPalletQty(this) ?? 0;

		public virtual bool ShowLotsQtyError
		{
			get
			{
				if (CanShowLots)
				{
					decimal total = LotsQty;
					// Shown only for lot-numbered items outside view mode, when the pallet total
					// differs from the received quantity.
					return (total != ReceivedQty && (ParentViewModel?.IsView==false && (LotNumberedItem)));
				}

				return false;
			}
			
		}
		
		#region CasePerPallet

		public bool CanSelectCartonCBMRule
		{
			get
			{
				// Rules can be picked only for a saved item with purchase carton rules, and only
				// when the receipt uses cartons.
				if (SelectedItem?.Id != null)
				{
					if (SelectedItem?.AdditionalInfo?.HasPurchaseCartonCBMRules ?? false)
					{
						return ParentViewModel?.UseCartons ?? false;
					}
				}

				return false;
			}
		}

		public CartonCBMRuleDto SelectedCartonCBMRule => Model.CartonCBMRule;
		
		public string PalletName => Model.Pallet?.Name;
		
		public virtual decimal? QtyCasePack
		{
			get => Model.QtyCasePack;
			set => SetProperty(() => QtyCasePack, () => Model.QtyCasePack, Model, value);
		}

		public virtual decimal? CasePack
		{
			get
			{
				return Model.CasePack;
			}
			set
			{
				// The old case pack is kept so a refused pallet decrease can restore it.
				var previous = Model.CasePack;
				if (SetProperty(() => CasePack, () => Model.CasePack, Model, value))
				{
					// The manager recomputes the order quantity and pallet figures from the new
					// case pack.
					var caseCaseManagerResult = _cartonCaseManager.CalculateByCasePack(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
					var total = ParentViewModel.TotalPalletQty(this);

					// When the new quantity is below what is already on pallets, the user must
					// agree to shrink the packing; for example a result of 40 against 50 on
					// pallets asks to remove 10.
					if(value != null && caseCaseManagerResult.OrderItemQty != null)
						if (total > caseCaseManagerResult.OrderItemQty && ParentViewModel.HasPackingItems(this))
						{

							if (_messageDialog.Show(Resources.Dictionary.m_ManagePallets_DecreaseQty, MessageType.Question,
									MessageBoxButton.YesNo) == MessageBoxResult.Yes)
							{
								ParentViewModel.DecreasePackingItems(this, total - caseCaseManagerResult.OrderItemQty.Value);
							}
							else
							{
								// A refusal restores the old case pack directly on the model and
								// stops before any quantity changes.
								Model.CasePack = previous;
								RaisePropertyChanged(() => CasePack);
								return;
							}
						}

					Model.QtyCasePack = caseCaseManagerResult.QtyCasePack;
					// The quantity goes through its setter, so the SetReceivedQty cascade also
					// runs, including a fresh case calculation from that quantity.
					ReceivedQty = caseCaseManagerResult.OrderItemQty;
					Model.CasePerPallet = caseCaseManagerResult.CasePerPallet;
					Model.NumberOfPallets = caseCaseManagerResult.NumberOfPallets;
					Validate(() => SelectedLocation);
					RaisePropertyChanged(() => NotNeedShowItemLocation);
					RaisePropertyChanged(() => NotNeedToValidateItemLocation);
					RaisePropertyChanged(() => WarningsCasePack);
					RaisePropertyChanged(() => WarningsPallet);
					// The revalidation runs unawaited after the setter returns.
					AutoCalculateAndRevalidateCases().Forget();
				}
			}
		}

		public decimal? CasePerPallet => Model.CasePerPallet;

		public decimal? NumberOfPallets => Model.NumberOfPallets;
	#endregion

		/// <summary>
		/// Refreshes the parent's totals, optionally the case and pallet warnings, then revalidates
		/// the case fields.
		/// </summary>
		private async Task AutoCalculateAndRevalidateCases(bool updateWarnings = false)
		{
			if (ParentViewModel != null)
			{
				ParentViewModel.UpdateTotal();
			}

			if (updateWarnings)
			{
				RaisePropertyChanged(() => WarningsCasePack);
				RaisePropertyChanged(() => WarningsPallet);
			}

			RevalidateCases();
		}

		public void Roundup()
		{
			// The manager rounds the case figures and the quantity follows.
			var result = _cartonCaseManager.Roundup(GetCartonCaseManagerModel());
			ApplyCartonCaseManagerResult(result);
		}

		/// <summary>
		/// Revalidates and notifies all four case fields, then refreshes the parent's commands.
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
			ParentViewModel?.RaiseCanExecuteChanged();
		}

		private async Task OpenCartonCBMSelector()
		{
			if (SelectedItem?.Id == null)
			{
				return;
			}

			// The rule dialog gets the item, current rule, quantity and unit through the shared
			// view parameters.
			ViewParams["InputParameter"] = new CartonCBMRuleSelectorModel
			{
				ItemId = SelectedItem.Id.Value,
				RuleType = CartonCBMRuleType.PurchaseCarton,
				Extended = true,
				CartonCBMRule = SelectedCartonCBMRule,
				CurrentQty = ReceivedQty,
				UnitOfMeasure = SelectedUnitOfMeasure
			};

			var result = _navigationExplorer.ShowCartonCBMRuleSelectorEditDialog().GetOutputResult<CartonCBMRuleSelectorResultModel>();
			if (result != null)
			{
				// Select-and-recalculate applies the rule with the quantity recomputed from it.
				if (result.ActionType == CartonCBMRuleActionType.SelectAndRecalculate)
				{
					var previousCasePack = CasePack;
					var updatedValue = await SetCartonCBMRule(result.Rule);
					// A null result covers no rule change, no case unit or no conversion; the
					// model's case pack is cleared so the CasePack setter sees a change and
					// recalculates from the previous value.
					if (updatedValue == null)
					{
						Model.CasePack = null;
						CasePack = previousCasePack;
					}
					else
					{
						// Clearing the model quantity first forces the ReceivedQty setter to see a
						// change, so its cascade runs even when the value is the same.
						Model.Qty = null;
						ReceivedQty = updatedValue.ReceivedQty;
					}
				}
				else if (result.ActionType == CartonCBMRuleActionType.Select)
				{
					// Plain Select applies the rule but restores the quantity entered before it,
					// using the same clearing step to force the cascade.
					var previousQty = ReceivedQty;
					await SetCartonCBMRule(result.Rule);
					Model.Qty = null;
					ReceivedQty = previousQty;
				}
			}
		}

		public void CalculateCasesByQty()
		{
			// Case pack, quantity per case, cases per pallet and pallet count are all derived
			// again from the current quantity, unit and rule.
			var result = _cartonCaseManager.CalculateCasesByQty(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
			Model.CasePack = result.CasePack;
			Model.QtyCasePack = result.QtyCasePack;
			Model.CasePerPallet = result.CasePerPallet;
			Model.NumberOfPallets = result.NumberOfPallets;
			RevalidateCases();
		}

		/// <summary>
		/// Writes the four packing figures as given, without touching the quantity.
		/// </summary>
		public void UpdatePackingInfo(decimal? qtyCasePack, decimal? casePack, decimal? casePerPallet, decimal? numberOfPallets)
		{
			Model.QtyCasePack = qtyCasePack;
			Model.CasePack = casePack;
			Model.CasePerPallet = casePerPallet;
			Model.NumberOfPallets = numberOfPallets;
			RevalidateCases();
		}

		public OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel GetCartonCaseManagerModel()
		{
			// Snapshot of the line's case figures, received quantity, unit and rule that every
			// carton manager call works from.
			return new OMS.Shared.Common.Managers.CartonsCase.Models.CartonCaseManagerModel
			{
				QtyCasePack = Model.QtyCasePack,
				CasePack = Model.CasePack,
				CasePerPallet = Model.CasePerPallet,
				NumberOfPallets = Model.NumberOfPallets,
				Qty = ReceivedQty,
				UnitOfMeasure = SelectedUnitOfMeasure,
				CartonCbmRule = SelectedCartonCBMRule
			};
		}

		private void ApplyCartonCaseManagerResult(CartonCaseManagerResult result)
		{
			// The quantity is written to the model directly, bypassing the SetReceivedQty cascade;
			// only its validation and the parent's totals are refreshed.
			Model.Qty = result.OrderItemQty;
			Validate(() => ReceivedQty);
			RaisePropertyChanged(nameof(ReceivedQty));
			ParentViewModel.UpdateTotal();
			// Clearing the model value first makes the QtyCasePack setter see a change and notify.
			Model.QtyCasePack = null;
			QtyCasePack = result.QtyCasePack;
			Model.CasePerPallet = result.CasePerPallet;
			Model.NumberOfPallets = result.NumberOfPallets;
			RevalidateCases();
			RaisePropertyChanged(() => IsUomBasedCase);
		}

		/// <summary>
		/// Clears the rule and all four case figures on the model and notifies each.
		/// </summary>
		private void ResetPackage()
		{
			Model.CartonCBMRule = null;
			Model.QtyCasePack = null;
			Model.CasePack = null;
			Model.CasePerPallet = null;
			Model.NumberOfPallets = null;
			RaisePropertyChanged(() => SelectedCartonCBMRule);
			RaisePropertyChanged(() => QtyCasePack);
			RaisePropertyChanged(() => CasePack);
			RaisePropertyChanged(() => CasePerPallet);
			RaisePropertyChanged(() => NumberOfPallets);
			RaisePropertyChanged(() => IsUomBasedCase);
		}

		/// <summary>
		/// Sets the line's unit; quantities are converted from the previous unit unless
		/// doNotUpdateQty is set (cost and PO quantities are still converted).
		/// </summary>
		public async Task<UomItemReceiptLineItem> SetUnitOfMeasure(UnitOfMeasureDto value, bool doNotUpdateQty)
		{
			// The old unit is captured before the write, because UpdateItemInfo converts from it.
			var oldUnitOfMeasure = Model.UnitOfMeasure;
			// Setting the same unit again returns null and converts nothing.
			if (!SetProperty(() => SelectedUnitOfMeasure, () => Model.UnitOfMeasure, Model, value))
			{
				return null;
			}

			return await PostUpdateSelectedUom(oldUnitOfMeasure, doNotUpdateQty);
		}

		/// <summary>
		/// Sets the carton CBM rule; a rule with a case unit switches the line to that unit first,
		/// then the case figures are recalculated by the rule.
		/// </summary>
		public async Task<UomItemReceiptLineItem> SetCartonCBMRule(CartonCBMRuleDto value)
		{
			// An unchanged rule returns null and recalculates nothing.
			if (!SetProperty(() => SelectedCartonCBMRule, () => Model.CartonCBMRule, Model, value))
			{
				return null;
			}

			RaisePropertyChanged(() => IsUomBasedCase);

			UomItemReceiptLineItem result = null;
			// The rule's case unit is switched to first, so the snapshot built below holds that
			// unit and the converted quantity.
			if (value?.CaseUnitOfMeasure != null)
			{
				result = await SetUnitOfMeasure(value.CaseUnitOfMeasure, false);
			}

			var calculated = _cartonCaseManager.CalculateByCartonCbmRule(GetCartonCaseManagerModel(), ParentViewModel.DoNotRecalculateQtyAfterUnitPerCaseUpdated);
			ApplyCartonCaseManagerResult(calculated);

			return result;
		}

		/// <summary>
		/// Resolves a typed barcode to one item of the vendor; zero or several matches leave the
		/// choice to the user.
		/// </summary>
		public async Task<bool> ResolveItemExactMatch(ResolveExactMatchModel request)
		{
			// Blank input resolves nothing.
			if (request is null || string.IsNullOrWhiteSpace(request.Search))
			{
				return false;
			}

			var filter = new SellingItemFilter(request.Search, 0, 5)
			{
				SearchOnlyByBarcode = true,
				UomType = OMS.UnitOfMeasure.Models.Enums.UnitOfMeasureBusinessObjectType.ItemReceipt,
				WarehouseId = ParentViewModel.Warehouse?.Id,
				IncludeAssemblyItems = true
			};

			var filterData = await _itemService.Search(filter);
			// Only results with an id count, and exactly one must match; zero or several return
			// false.
			var matchedData = filterData?.Where(x => x.Id.HasValue).ToList() ?? new List<SellingItemModel>();
			if (matchedData.Count != 1)
			{
				return false;
			}

			var matchedId = matchedData[0].Id;
			// When the caller's candidate list already holds the matched item, that same object is
			// returned instead of the search result.
			var selectedCandidate = request.Items?.OfType<SellingItemModel>().FirstOrDefault(x => x.Id == matchedId);
			request.MatchedItem = (object)selectedCandidate ?? matchedData[0];
			return true;
		}
	}
}
