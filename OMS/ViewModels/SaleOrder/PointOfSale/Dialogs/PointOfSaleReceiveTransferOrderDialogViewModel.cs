/*
 * Drives a dialog for receiving a transfer order at the point of sale. Initialization takes the
 * order stored from view params, wraps each order item in a row view model with a default receive
 * location and its connected material requests, and exposes the rows through a filtered collection
 * view. A search query looks up selling items and selects the matching row when there is exactly
 * one match. LoadQty fills receive quantities, CanSave needs a location on every selected row, and
 * SaveDialog validates rows before returning the selected rows with quantities as the dialog
 * result.
 */
using System.Windows.Data;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

using OMS.Domain.Models.Note;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public partial class PointOfSaleReceiveTransferOrderDialogViewModel : EditViewModel<TransferOrderModel>
{
	readonly ItemService _itemService;
	readonly NavigationManager _navigationManager;
	readonly MessageDialog _messageDialog;
	readonly TransferOrderService _transferOrderService;
	readonly InventoryLocationService _inventoryLocationService;
	readonly TransferOrderItemService _transferOrderItemService;
	/// <summary>
	/// Order read from view params. Initialization builds rows only when InitViewParamsInternal has
	/// stored it; otherwise Items stays empty.
	/// </summary>
	TransferOrderModel? _param;
	ObservableCollection<PointOfSaleReceiveTransferOrderDialogItemViewModel> _items;
	bool _selectAll;
	ObservableRangeCollection<SellingItemModel>? _scanItems;
	string? _searchQuery;
	bool _isScanItemTextFieldFocused;
	PointOfSaleReceiveTransferOrderDialogItemViewModel? _selectedModel;
	ICollectionView _orderItemsView;
	/// <summary>
	/// When true, FilterItems hides rows whose IsNotReceived is false. Initialization sets it to
	/// true once rows are built.
	/// </summary>
	bool _notReceived;
	string? _noteText;

	public PointOfSaleReceiveTransferOrderDialogViewModel(IValidationManager validationManager,
		ViewParams viewParams,
		NavigationManager navigationManager,
		Messenger messenger,
		ItemService itemService,
		MessageDialog messageDialog,
		TransferOrderService transferOrderService,
		InventoryLocationService inventoryLocationService,
		TransferOrderItemService transferOrderItemService)
		: base(validationManager, viewParams, navigationManager, messenger)
	{
		_navigationManager = navigationManager;
		_itemService = itemService;
		_messageDialog = messageDialog;
		_transferOrderService = transferOrderService;
		_inventoryLocationService = inventoryLocationService;
		_transferOrderItemService = transferOrderItemService;
	}

	public DelegateCommand LoadQtyCommand => GetCommand<DelegateCommand>(() => LoadQtyCommand, LoadQty);
	public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
	public AsyncDelegateCommand<BaseDialogContent> SaveDialogCommand =>
		GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSave);

	public ObservableRangeCollection<SellingItemModel>? ScanItems => _scanItems;
	public string OrderNumber => Model.Number;
	public DateTime? RequestDate => Model.RequestDate;
	public PointOfSaleReceiveTransferOrderDialogItemViewModel? SelectedModel => _selectedModel;
	public ObservableCollection<PointOfSaleReceiveTransferOrderDialogItemViewModel> Items => _items;
	public bool SelectAll => _selectAll;
	/// <summary>
	/// Each assignment starts a search that is not awaited, so the setter returns before any
	/// results arrive.
	/// </summary>
	public string? SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); SearchItem(value).Forget(); } }
	public bool NotReceived => _notReceived;
	public bool IsScanItemTextFieldFocused => _isScanItemTextFieldFocused;
	public ICollectionView OrderItemsView => _orderItemsView;
	public WarehouseDto WarehouseFrom => Model.WarehouseFrom;
	public WarehouseDto WarehouseTo => Model.WarehouseTo;
	public ObservableCollection<OrderNoteModel>? Notes => Model.Notes;
	public string? NoteText => _noteText;
	public string? RefNumber => Model.RefNumber;
	public DateTime? ReceiveDate => Model.ReceiveDate;

	/// <summary>
	/// Sets SelectAll to true only when every row is selected, which is also true for an empty
	/// list. It then re-queries command state so Save reflects the location rule in CanSave.
	/// </summary>
	public void SelectionChanged()
	{
		_selectAll = Items.All(x => x.Selected);
		RaisePropertyChanged(() => SelectAll);
		this.RaiseCanExecuteChanged();
	}

	protected override void InitViewParamsInternal()
	{
		if (ViewParams.HasValue<TransferOrderModel>("InputModel"))
		{
			_param = ViewParams.Get<TransferOrderModel>("InputModel");
		}
	}

	protected override async Task<bool> InitializeInternal()
	{
		await base.InitializeInternal();
		// The focus flag is raised first so the scan field is ready for input while rows load.
		_isScanItemTextFieldFocused = true;
		RaisePropertyChanged(() => IsScanItemTextFieldFocused);

		if (_param is not null)
		{
			Model = _param;

			List<PointOfSaleReceiveTransferOrderDialogItemViewModel> tmp = new();

			// An order without an Id ends initialization with failure before any location or
			// connected-object lookups run.
			if (Model.Id is null)
			{
				return false;
			}

			// The default receive location is loaded once for the destination warehouse and shared
			// by all rows. Without a destination Id, rows start with no location, so CanSave
			// blocks selected rows until one is picked.
			InventoryLocationListDto? defaultLoc = Model?.WarehouseTo?.Id is not null
				? await _inventoryLocationService.LoadDefaultReceiveLocationByWarehouseAsync(Model.WarehouseTo.Id.Value)
				: null;

			if (Model?.Items?.Count > 0)
			{
				foreach (TransferOrderItemModel item in Model.Items)
				{
					PointOfSaleReceiveTransferOrderDialogItemViewModel model =
						DependencyLocatorBase.Resolve<PointOfSaleReceiveTransferOrderDialogItemViewModel>();

					model.ParentViewModel = this;
					model.Model = item;

					if (defaultLoc?.Id is not null)
					{
						PointOfSaleReceiveTransferOrderDialogItemViewModel loadLocModel = model;
						loadLocModel.SelectedLocation = await model.LoadLocationItemsById(defaultLoc.Id.Value);
					}

					// Each row is initialized only after its Model and SelectedLocation are set.
					await model.Initialize();
					tmp.Add(model);
				}
			}

			// Rows are collected first and wrapped once, so Items raises a single change
			// notification.
			_items = new ObservableCollection<PointOfSaleReceiveTransferOrderDialogItemViewModel>(tmp);
			RaisePropertyChanged(() => Items);

			// Only items that have an Id are sent for the connected-object lookup of the Received
			// action.
			List<long>? itemsIds = Model.Items?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
			IList<ConnectedObjectDto> connectedObjectsData = await _transferOrderItemService.LoadConnectedObjects(itemsIds, OMS.Shared.Common.Enums.ActionsManager.ActionType.Received);

			foreach (PointOfSaleReceiveTransferOrderDialogItemViewModel item in Items)
			{
				// Keeps only material requests tied to this row's transfer order item and converts
				// them to NameDto entries.
				item.ConnectedObjects = connectedObjectsData.Where(x => x.TransferOrderItemId == item.TransferOrderItemId && x.Type == BusinessObjectType.MaterialRequest)
					.Select(x => new NameDto { Id = x.Id, Name = x.Name, BusinessObjectType = x.Type }).ToList();
			}

			_notReceived = true;
			RaisePropertyChanged(() => NotReceived);
			// The filter is attached to the default view of Items, so it applies to any binding on
			// that view.
			_orderItemsView = CollectionViewSource.GetDefaultView(Items);
			RaisePropertyChanged(() => OrderItemsView);
			OrderItemsView.Filter = FilterItems;
			// Shows the text of the first note that is not empty.
			_noteText = Notes?.FirstOrDefault(x => !string.IsNullOrEmpty(x.Text))?.Text;
			RaisePropertyChanged(() => NoteText);
		}
		else
		{
			_items = new ObservableCollection<PointOfSaleReceiveTransferOrderDialogItemViewModel>();
			RaisePropertyChanged(() => Items);
		}


		return true;
	}

	/// <summary>
	/// Replaces the scan results with the search hits. For example, a scan that returns one item
	/// with Id 42 selects the row whose Model.Item.Id is 42. Zero or several hits, or no matching
	/// row, leave the selection and the query unchanged.
	/// </summary>
	async Task SearchItem(string value)
	{
		IList<SellingItemModel> itemsData = await _itemService.SearchSellingItemsAsync(value, null);
		ScanItems?.ReplaceRange(itemsData);

		if (ScanItems?.Count == 1)
		{
			SellingItemModel item = ScanItems[0];
			PointOfSaleReceiveTransferOrderDialogItemViewModel? vm = Items.FirstOrDefault(x => x.Model.Item.Id == item.Id);

			if (vm is not null)
			{
				vm.Selected = true;
				_selectedModel = vm;
				RaisePropertyChanged(() => SelectedModel);
				// Writing the field rather than the property clears the query without starting
				// another search.
				_searchQuery = null;
				RaisePropertyChanged(() => SearchQuery);
			}
		}
	}

	/// <summary>
	/// Works on the selected rows, or on every receivable row when none are selected. It marks them
	/// selected and sets the outstanding quantity: shipped 10 and received 4 give 6. Selected rows
	/// that cannot receive keep their quantity.
	/// </summary>
	void LoadQty()
	{
		List<PointOfSaleReceiveTransferOrderDialogItemViewModel> selectedItems = Items.Where(x => x.Selected).ToList();

		if (!selectedItems.Any())
		{
			selectedItems = Items.Where(x => x.CanReceive).ToList();
		}

		foreach (PointOfSaleReceiveTransferOrderDialogItemViewModel item in selectedItems)
		{
			item.Selected = true;

			if (item.CanReceive)
			{
				item.ReceiveQty = item.ShippedQty - item.ReceivedQty;
			}
		}
	}

	/// <summary>
	/// Returns false while Items is null. Otherwise only selected rows are checked, and each needs
	/// a location with an Id. With nothing selected, it returns true.
	/// </summary>
	bool CanSave(BaseDialogContent dialog)
	{
		if (Items is not null)
		{
			return Items.All(x =>
			{
				if (x.Selected)
				{
					return x.SelectedLocation?.Id is not null;
				}

				return true;
			});
		}

		return false;
	}

	void CancelDialog(BaseDialogContent? dialog)
	{
		// A null result closes the dialog as cancelled.
		dialog?.DialogContainer.SetResult(null);
	}

	/// <summary>
	/// First pass: for errors that cannot be skipped, all rows are deselected and only the failing
	/// rows are reselected, and the dialog stays open. Second pass: for skippable quantity errors,
	/// a question built from the first such row is shown before the dialog closes with the selected
	/// rows.
	/// </summary>
	async Task<bool> SaveDialog(BaseDialogContent? dialog)
	{
		List<PointOfSaleReceiveTransferOrderDialogItemViewModel> err = Items.Where(x => x.Selected && x.HasErrors && !x.SkipQtyValidation).ToList();

		if (err.Any())
		{
			Items.ToList().ForEach(x => x.Selected = false);
			err.ForEach(x => x.SelectInternal(true));

			return false;
		}

		err = Items.Where(x => x.Selected && x.HasErrors && x.SkipQtyValidation).ToList();

		if (err.Any())
		{
			await _messageDialog.ShowQuestionAsync(OMS.Resources.Properties.Resources.ReceiveItemQtyMoreThanPonQty_Caption,
				string.Format(OMS.Resources.Properties.Resources.ReceiveItemQtyMoreThanPonQty_Message,
					err.First().NotReceivedQty, err.First().ReceivedQty, err.First().ShippedQty, err.First().Model.Qty, err.First().ReceiveQty));
			dialog?.DialogContainer.SetResult(GetSelectedItemsWithQty());

			return true;
		}

		dialog?.DialogContainer.SetResult(GetSelectedItemsWithQty());
		return true;
	}

	/// <summary>
	/// A row needs both Selected and a ReceiveQty above zero. A null quantity fails the comparison,
	/// so the fallback to 0 never reaches the result.
	/// </summary>
	IList<ReceiveTransferOrderItemDto> GetSelectedItemsWithQty() =>
		Items.Where(x => x.Selected && x.ReceiveQty > 0).Select(item => new ReceiveTransferOrderItemDto
		{
			Id = item.Model.Id, Qty = item.ReceiveQty ?? 0, InventoryLocation = item.SelectedLocation
		}).ToList();

	async Task RefreshView()
	{
		// Waits 50 ms, then refreshes the view on the captured synchronization context so the
		// filter is re-evaluated on that context.
		await Task.Delay(50)
			.ContinueWith(_ => OrderItemsView.Refresh(), TaskScheduler.FromCurrentSynchronizationContext());
	}

	/// <summary>
	/// With NotReceived off, every row is shown. Otherwise rows are shown only when IsNotReceived
	/// is true, and objects that are not rows pass.
	/// </summary>
	bool FilterItems(object obj)
	{
		if (NotReceived is false)
		{
			return true;
		}

		bool canReceive = true;

		if (obj is PointOfSaleReceiveTransferOrderDialogItemViewModel viewModel && NotReceived)
		{
			canReceive = viewModel.IsNotReceived;
		}

		return canReceive;
	}
}
