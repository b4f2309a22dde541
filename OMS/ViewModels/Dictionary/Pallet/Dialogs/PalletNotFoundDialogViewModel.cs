/*
 * Runs a dialog that lists pallets matching a typed name, optionally limited to a warehouse and an
 * inventory location passed in through ViewParams. The base list view model does the searching:
 * ApplySearchParams copies the query and ids into Filter, and MapSearchResultToItems turns each
 * PalletListDto into a PalletListModel. Add to order returns the selected pallet through the
 * dialog container, and closing returns null. Creating a pallet opens the generate-pallet dialog,
 * then finds the new pallet by name and puts it at the top of the list, selected.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dictionary.Pallet.Dialogs;

public class PalletNotFoundDialogViewModel : ListViewModel<PalletListDto, PalletFilter, PalletListModel>
{
	private readonly NavigationExplorer _navigationExplorer;
	private readonly PalletService _palletService;

	private string _searchQuery;

	/// <summary>
	/// Both stay null when the key is absent from ViewParams, which leaves the filter unrestricted
	/// on that field.
	/// </summary>
	private long? _warehouseId;
	private long? _inventoryLocationId;

	public PalletNotFoundDialogViewModel(ViewParams viewParams, PalletService service, NavigationManager navigationManager,
		Messenger messenger, NavigationExplorer navigationExplorer, PalletService palletService) : base(viewParams, service, navigationManager, messenger)
	{
		_navigationExplorer = navigationExplorer;
		_palletService = palletService;
	}

	#region Commands

	public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

	public DelegateCommand AddToOrderCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddToOrderCommand, AddToOrder, CanAddToOrder);

	public SimpleAsyncDelegateCommand CreatePalletCommand => GetAsyncCommand(() => CreatePalletCommand, CreatePalletAsync);

	#endregion

	#region Bindable properties

	/// <summary>
	/// Setting the query only stores the text; it reaches Filter on the next search through
	/// ApplySearchParams.
	/// </summary>
	public string SearchQuery { get => _searchQuery; set { _searchQuery = value; RaisePropertyChanged(() => SearchQuery); } }

	#endregion

	#region Init

	protected override void InitViewParamsInternal()
	{
		if (ViewParams.HasValue<long>("WarehouseId"))
		{
			_warehouseId = ViewParams.Get<long>("WarehouseId");
		}

		if (ViewParams.HasValue<long>("InventoryLocationId"))
		{
			_inventoryLocationId = ViewParams.Get<long>("InventoryLocationId");
		}
	}

	#endregion

	#region List search

	protected override void ApplySearchParams()
	{
		Filter.Name = SearchQuery;
		Filter.WarehouseId = _warehouseId;
		Filter.InventoryLocationId = _inventoryLocationId;
	}

	/// <summary>
	/// The backing field is cleared directly and the change is raised by hand before searching
	/// again.
	/// </summary>
	protected override async Task ClearFilter()
	{
		_searchQuery = null;
		RaisePropertyChanged(() => SearchQuery);

		await Search(true);
	}

	protected override IEnumerable<PalletListModel> MapSearchResultToItems(IEnumerable<PalletListDto> items)
	{
		return items.Select(dto => new PalletListModel
		{
			Id = dto.Id,
			Name = dto.Name,
			InventoryLocationId = dto.InventoryLocationId,
			InventoryLocationName = dto.InventoryLocationName,
			WarehouseId = dto.WarehouseId,
			WarehouseName = dto.WarehouseName,
			Status = dto.Status,
			TransferOrderInfo = dto.TransferOrderInfo,
			ShipOrders = dto.ShipOrders,
			TransferOrders = dto.TransferOrders
		});
	}

	#endregion

	/// <summary>
	/// A new selection re-evaluates CanAddToOrder.
	/// </summary>
	protected override void OnSelectedModelChanged()
	{
		RaiseCanExecuteChanged();
	}

	#region Command Logic

	private void AddToOrder(BaseDialogContent content)
	{
        content?.DialogContainer.SetResult(SelectedModel);
    }

	private bool CanAddToOrder(BaseDialogContent content)
	{
		// The command is disabled while nothing is selected or the selected pallet has no Id.
		return SelectedModel is {Id: not null};
	}

	private async Task CreatePalletAsync()
	{
		// The shared ViewParams are filled before the generate dialog opens: the warehouse as a
		// NameDto carrying only its id, with Id cleared.
		ViewParams["Warehouse"] = new NameDto {Id = _warehouseId};
		ViewParams["Id"] = null;
		ViewParams["InputParameter"] = true;
		// When the dialog yields no PalletDto, the cast gives null and nothing else happens.
		var resultDto = _navigationExplorer.ShowGeneratePalletDialog().OutputResult as PalletDto;
		if (resultDto != null)
		{
			// Looks up at most one pallet by the new name, with ScanMode set.
			var palletModel = await _palletService.SearchModels(new PalletFilter
			{
				Name = resultDto.Name,
				ScanMode = true,
				Skip = 0,
				Take = 1
			});

			if (palletModel.Count > 0)
			{
				// Inserted at index 0 rather than re-running the search, so the rows already
				// loaded are kept.
				Items.Insert(0, palletModel.First());
				SelectedModel = palletModel.FirstOrDefault();
			}
		}
	}

	private void CloseDialog(BaseDialogContent content)
	{
        content?.DialogContainer.SetResult(null);
    }
	
	#endregion
}
