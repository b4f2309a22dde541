/*
 * Turns pallet operations into HTTP requests through HttpApiClient: lookups, counts, saves,
 * deletes, number generation, and assigning or unlinking pallets and ship orders. Many loaders
 * build a PalletFilter and go through Search, and those that return PalletListModel pass each
 * PalletListDto through MapToModel, which also converts the notes with OrderNoteMapper. Most
 * single-id overloads wrap the id in a one-element list and call the list version, so both forms
 * reach the same endpoint. The constructor sets the client's root segments before any call, and
 * every action name below is resolved under them.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.Pallet;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Models.Shared.ShipOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.Pallet;

namespace OMS.Remote.Services.Dictionaries;

/// <summary>
/// Implements the search contract with PalletListDto rows and PalletFilter criteria; the other
/// members are pallet calls of their own.
/// </summary>
public class PalletService : ISearchService<PalletListDto, PalletFilter>
{
	/// <summary>
	/// The injected client; its root segments are changed in the constructor, so they apply to
	/// every request made through this instance.
	/// </summary>
	private readonly HttpApiClient _httpClient;
	/// <summary>
	/// Converts notes in both directions: server notes to OrderNoteModel when mapping rows, and
	/// note models to DTOs when saving.
	/// </summary>
	private readonly OrderNoteMapper _orderNoteMapper;

	public PalletService(HttpApiClient httpClient, OrderNoteMapper orderNoteMapper)
	{
		_httpClient = httpClient;
		_orderNoteMapper = orderNoteMapper;
		// Runs once, before any method can be called, so each later request passes only its action
		// name, such as "Search".
		_httpClient.SetRootSegments("Dictionaries", "Pallet");
	}

	public async Task<IList<Models.Shared.Base.NameDto>> LoadAll()
	{
		// Returns the wrapper's List as it is, with no mapping to models.
		var response = await _httpClient.GetList<Models.Shared.Base.NameDto>("LoadAll");
		return response.List;
	}

	public async Task<IList<PalletListDto>> Search(PalletFilter filter)
	{
		// The filter is sent as the request body, and its own Skip and Take decide paging. The raw
		// DTO list is returned so callers can map it themselves or use it unmapped.
		var response = await _httpClient.PostList<PalletFilter, PalletListDto>("Search", filter);
		return response.List;
	}

	/// <summary>
	/// Maps every search result into a display model; paging follows the filter's own Skip and
	/// Take.
	/// </summary>
	/// <summary>
	/// The pallets the filter finds (SearchModels).
	/// </summary>
	public Task<IList<PalletListModel>> FindAsync(PalletFilter filter)
	{
		// Passes the filter through unchanged.
		return SearchModels(filter);
	}

	/// <summary>
	/// The pallets the given items are assigned to, of the given receiving type (None: any);
	/// includeOpenPallets asks for the open pallets too.
	/// </summary>
	public async Task<IList<PalletListModel>> GetAssignedPalletListByItemId(IList<long> itemIds, ReceivingTypeEnum receivingType, bool includeOpenPallets)
	{
		// The action name comes from nameof, so renaming this method also changes the endpoint it
		// calls. The three values travel in one anonymous body.
		var response = await _httpClient.PostList<object, PalletListDto>(nameof(GetAssignedPalletListByItemId), new { ItemIds = itemIds, ReceivingType = receivingType, IncludeOpenPallets = includeOpenPallets });
		return response.List.Select(MapToModel).ToList();
	}

	public async Task<IList<PalletListModel>> SearchModels(PalletFilter filter)
	{
		var res = await Search(filter);
		// Each row is mapped separately, and the new list keeps the server's order.
		return res.Select(MapToModel).ToList();
	}

	public Task<IList<PalletListModel>> LoadModelsByIdsAsync(IList<long> ids)
	{
		// Skip 0 and Take int.MaxValue ask for every pallet in the id list in one page, rather
		// than the filter's default paging.
		PalletFilter palletFilter = new()
		{
			PalletIds = ids,
			Skip = 0,
			Take = int.MaxValue
		};

		return SearchModels(palletFilter);
	}

	public async Task<PalletListCounters> LoadPalletsCount(PalletFilter filter)
	{
		// The counter request can be cancelled through the filter's own token source; when
		// GetCounterCancellationToken returns null, the call runs with CancellationToken.None.
		return await _httpClient.Post<PalletFilter, PalletListCounters>("LoadPalletsCount", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
	}

	public async Task<IList<PalletListDto>> LoadRelatedPalletsAsync(long palletId)
	{
		// Wraps the id in a one-element list and uses the list overload, so both forms hit
		// LoadRelatedPallets.
		return await LoadRelatedPalletsAsync([palletId]);
	}

	public async Task<IList<PalletListDto>> LoadRelatedPalletsAsync(IList<long> palletIds)
	{
		IdsModel palletModel = new IdsModel { Ids = palletIds };
		// The ids go inside an IdsModel body, and the DTOs come back without mapping.
		var response = await _httpClient.PostList<IdsModel, PalletListDto>("LoadRelatedPallets", palletModel);
		return response.List;
	}

	public async Task<PalletDto> SaveAsync(PalletDto model)
	{
		// Sends the pallet and returns the PalletDto the server sends back, not the one passed in.
		return await _httpClient.Post<PalletDto, PalletDto>("Save", model);
	}

	public async Task<IList<PalletListModel>> BulkSaveAsync(IList<PalletDto> contracts)
	{
		var response = await _httpClient.PostList<IList<PalletDto>, PalletListDto>("BulkSave", contracts);
		// Sends all pallets in one request and returns the server's rows mapped to list models.
		return response.List.Select(MapToModel).ToList();
	}

	public async Task<PalletDto> GetAsync(long id)
	{
		// The id is sent as a member of an anonymous object named id.
		return await _httpClient.Get<object, PalletDto>("Get", new { id });
	}

	public async Task<IList<PalletDto>> LoadPalletsAsync(IList<long> ids)
	{
		var response = await _httpClient.PostList<IdsModel, PalletDto>("LoadPallets", new IdsModel(ids));
		// The null-conditional gives null, rather than an exception, when the response itself is
		// null.
		return response?.List;
	}

	/// <summary>
	/// Splits the ship order's master cases into pallets of the given size on the server and
	/// returns the pallets made.
	/// </summary>
	public async Task<IList<PalletListDto>> CreateMultiplePalettes(long shipOrderId, int? casesPerPallet, bool skipStoreSplitLabel, bool skipMasterCaseRows, string printSource)
	{
		// The anonymous object's member names become the request's field names, so renaming these
		// parameters renames what the server receives. A null casesPerPallet is sent as null.
		var response = await _httpClient.PostList<object, PalletListDto>("CreateMultiplePalettes",
			new { shipOrderId, casesPerPallet, skipStoreSplitLabel, skipMasterCaseRows, printSource });
		// Null when the response is null.
		return response?.List;
	}

	public async Task<bool> SavePallet(IList<PalletListDto> pallets, long? shipOrderId, PalletStatus status)
	{
		// The status goes with the whole list and the optional ship order in one body; the result
		// is the server's bool.
		return await _httpClient.Post<object, bool>("SavePallet", new { pallets, shipOrderId, status });
	}

	public async Task<IList<ShipOrderCreatedUnitCountDto>> LoadCreatedUnitCountsAsync(IList<long> shipOrderIds)
	{
		var response = await _httpClient.PostList<IdsModel, ShipOrderCreatedUnitCountDto>("LoadCreatedUnitCounts", new IdsModel(shipOrderIds));
		// Null when the response is null; otherwise one row per item the server returns.
		return response?.List;
	}

	public async Task<bool> NameUniqueAsync(long? id, long? warehouseId, string name, FreightPackingType palletType)
	{
		// The id goes with the name, warehouse and type, as is usual for uniqueness checks that
		// must pass over the record being edited.
		return await _httpClient.Get<object, bool>("NameUnique", new
		{
			id,
			warehouseId,
			name,
			palletType
		});
	}

	public async Task<bool> IsInUseAsync(long id)
	{
		return await _httpClient.Get<object, bool>("IsInUse", new { id });
	}

	public async Task<bool> DeleteAsync(long id)
	{
		IdModel model = new IdModel { Id = id };
		// Posts an IdModel to DeleteById and returns the server's result.
		return await _httpClient.Post<IdModel, bool>("DeleteById", model);
	}

	public async Task<bool> AssignPalletAsync(long palletId, IList<long> shipOrderIds)
	{
		// The single pallet goes into a one-element list so that AssignPallets handles both cases.
		return await AssignPalletsAsync([palletId], shipOrderIds);
	}

	public async Task<bool> AssignPalletsAsync(IList<long> palletIds, IList<long> shipOrderIds)
	{
		// The same contract shape serves assigning and unassigning; only the action name differs.
		AssignPalletContract contract = new AssignPalletContract
		{
			PalletIds = palletIds,
			ShipOrderIds = shipOrderIds
		};

		return await _httpClient.Post<AssignPalletContract, bool>("AssignPallets", contract);
	}

	public async Task<bool> UnassignPalletsAsync(long palletId, IList<long> shipOrderIds)
	{
		// Same delegation as AssignPalletAsync, to the list overload.
		return await UnassignPalletsAsync(new List<long> { palletId }, shipOrderIds);
	}

	public async Task<bool> UnassignPalletsAsync(IList<long> palletIds, IList<long> shipOrderIds)
	{
		AssignPalletContract contract = new AssignPalletContract
		{
			PalletIds = palletIds,
			ShipOrderIds = shipOrderIds
		};

		// Reuses AssignPalletContract with the UnassignPallets action.
		return await _httpClient.Post<AssignPalletContract, bool>("UnassignPallets", contract);
	}

	public async Task<bool> UnlinkPalletAsync(long palletId)
	{
		// An empty list of item ids is sent here; the overload below lets the caller name the
		// items to unlink from.
		var contract = new UnlinkPalletContract(palletId, new List<long>());

		return await _httpClient.Post<UnlinkPalletContract, bool>("UnlinkPallet", contract);
	}

	public async Task<bool> UnlinkPalletAsync(long palletId, IList<long> unlinkFromShipOrderItemIds)
	{
		UnlinkPalletContract contract = new UnlinkPalletContract(palletId, unlinkFromShipOrderItemIds);

		// Uses the same UnlinkPallet endpoint as the overload without item ids.
		return await _httpClient.Post<UnlinkPalletContract, bool>("UnlinkPallet", contract);
	}

	public async Task<string> GenerateNumberAsync(IList<long> shipOrderIds, int? subType, long? warehouseId)
	{
		// The generic argument is object, so the GeneratePalletNumberModel is sent under the
		// object type parameter.
		return await _httpClient.Post<object, string>("GenerateNumber", new GeneratePalletNumberModel
		{
			ShipOrderIds = shipOrderIds,
			SubType = subType,
			WarehouseId = warehouseId
		});
	}

	public async Task<IList<string>> GenerateNumbersAsync(int count, int? subType = null)
	{
		// Count and subType go through a GET list call; subType stays null unless the caller gives
		// one.
		var response = await _httpClient.GetList<object, string>("GenerateNumbers", new { count, subType });
		return response.List;
	}

	public async Task<PalletHasOrdersInventoryResult> HasAssignedShipOrdersAsync(IList<long> palletIds)
	{
		IdsModel palletModel = new IdsModel { Ids = palletIds };
		// Returns the server's PalletHasOrdersInventoryResult for all the pallets in one call.
		return await _httpClient.Post<IdsModel, PalletHasOrdersInventoryResult>("HasAssignedShipOrders", palletModel);
	}

	public async Task<IList<string>> HasAssignedTransferOrdersAsync(IList<long> palletIds)
	{
		IdsModel palletModel = new IdsModel { Ids = palletIds };
		var response = await _httpClient.PostList<IdsModel, string>("HasAssignedTransferOrders", palletModel);
		// ToList copies the response list into a new list.
		return response.List.ToList();
	}

	public async Task<IList<PickOrderItemPallet>> LoadByPickOrderItemsAsync(IList<long> pickOrderItemIds)
	{
		IdsModel pickOrderItemModel = new IdsModel { Ids = pickOrderItemIds };
		var response = await _httpClient.PostList<IdsModel, PickOrderItemPallet>("LoadByPickOrderItems", pickOrderItemModel);
		return response.List.ToList();
	}

	public async Task<IList<PickOrderItemPallet>> LoadByPickOrderItemAsync(long pickOrderItemId)
	{
		// Wraps one pick order item id and uses the list version.
		return await LoadByPickOrderItemsAsync(new List<long> { pickOrderItemId });
	}

	public async Task<IList<NameQtyDto>> LoadByShipOrderItemsAsync(IList<long> shipOrderItemIds)
	{
		IdsModel shipOrderItemModel = new IdsModel { Ids = shipOrderItemIds };
		var response = await _httpClient.PostList<IdsModel, NameQtyDto>("LoadByShipOrderItems", shipOrderItemModel);
		return response.List.ToList();
	}

	public async Task<IList<NameQtyDto>> LoadByShipOrderItemAsync(long shipOrderItemId)
	{
		// Single-id form of LoadByShipOrderItemsAsync.
		return await LoadByShipOrderItemsAsync(new List<long> { shipOrderItemId });
	}

	public async Task<IList<BulkAssignPalletItemDto>> LoadBulkAssignPalletInfoAsync(IList<long> shipOrderIds)
	{
		IdsModel shipOrderItemModel = new IdsModel { Ids = shipOrderIds };
		// The local's name says ship order items, but the ids sent are the shipOrderIds parameter.
		var response = await _httpClient.PostList<IdsModel, BulkAssignPalletItemDto>("LoadBulkAssignPalletInfo", shipOrderItemModel);
		return response.List.ToList();
	}

	public async Task<IList<BulkAssignPalletItemDto>> LoadAssignedItemsByPallets(IList<long> palletIds)
	{
		IdsModel palletModel = new IdsModel { Ids = palletIds };
		var response = await _httpClient.PostList<IdsModel, BulkAssignPalletItemDto>("LoadAssignedItemsByPallets", palletModel);
		return response.List.ToList();
	}

	public async Task<IList<PalletListModel>> LoadByShipOrdersAsync(IList<long> shipOrderIds)
	{
		// Searches by linked entity: the ids are read as order ids through EntityType Order.
		// WithClosed is set true, and every match comes back in one page.
		PalletFilter palletFilter = new PalletFilter
		{
			EntityIds = shipOrderIds,
			EntityType = BusinessObjectType.Order,
			WithClosed = true,
			Skip = 0,
			Take = int.MaxValue
		};

		var res = await Search(palletFilter);
		return res.Select(MapToModel).ToList();
	}

	public async Task<IList<PalletListModel>> LoadByIdsAsync(IList<long> palletIds)
	{
		// An empty id list returns an empty list at once, with no request.
		if (palletIds.Count == 0)
		{
			return new List<PalletListModel>();
		}

		PalletFilter palletFilter = new PalletFilter
		{
			PalletIds = palletIds,
			Skip = 0,
			Take = int.MaxValue
		};

		var res = await Search(palletFilter);
		return res.Select(MapToModel).ToList();
	}

	public async Task<IList<PalletListDto>> LoadDtoByIdsAsync(IList<long> palletIds)
	{
		if (palletIds.Count == 0)
		{
			// Same early return as LoadByIdsAsync, but with the unmapped DTO type.
			return [];
		}

		PalletFilter palletFilter = new PalletFilter
		{
			PalletIds = palletIds,
			Skip = 0,
			Take = int.MaxValue
		};

		return await Search(palletFilter);
	}

	public async Task<PalletListDto> LoadDtoByIdAsync(long palletId)
	{
		// FirstOrDefault gives null when no pallet with that id comes back.
		return (await LoadDtoByIdsAsync(new List<long> { palletId })).FirstOrDefault();
	}

	public async Task<PalletListModel> LoadByBarcodeAsync(string barcode)
	{
		// The barcode goes into Name with ScanMode on, and Take is 1, so at most one row comes
		// back. The method returns null when nothing matches.
		PalletFilter palletFilter = new PalletFilter
		{
			Name = barcode,
			Skip = 0,
			Take = 1,
			ScanMode = true,
		};

		var res = await Search(palletFilter);
		return res.Select(MapToModel).FirstOrDefault();
	}

	public async Task<IList<PalletListDto>> SearchByWarehouseId(long warehouseId, string barcode)
	{
		// Skip and Take are not set here, so paging follows PalletFilter's defaults, and the DTOs
		// return unmapped.
		PalletFilter palletFilter = new PalletFilter
		{
			WarehouseId = warehouseId,
			Name = barcode,
			ScanMode = true,
		};

		return await Search(palletFilter);
	}

	/// <summary>
	/// The number of distinct handling units (packages) on the pallet.
	/// </summary>
	public async Task<int> GetDistinctHandlingUnitsCount(long palletId)
	{
		// The action name comes from nameof, so it follows this method's name. The id is sent as
		// palletId.
		return await _httpClient.Get<object, int>(nameof(GetDistinctHandlingUnitsCount), new { palletId });
	}

	/// <summary>
	/// The delivery addresses of the pallets, one row per pallet that has one.
	/// </summary>
	public async Task<IList<PalletAddressDto>> GetPalletAddressesAsync(IList<long> palletIds)
	{
		// The ids are put into a new IdsModel inline, and the result is copied to a new list.
		var response = await _httpClient.PostList<IdsModel, PalletAddressDto>("GetPalletAddresses", new IdsModel { Ids = palletIds });
		return response.List.ToList();
	}

	public async Task<IList<PalletAddressInfoDto>> LoadPalletsAddressInfoAsync(IList<long> palletIds)
	{
		IdsModel palletModel = new IdsModel { Ids = palletIds };
		var response = await _httpClient.PostList<IdsModel, PalletAddressInfoDto>("LoadPalletsAddressInfo", palletModel);
		return response.List.ToList();
	}

	public async Task<IList<PalletAddressInfoDto>> LoadPalletAddressInfoAsync(long palletId)
	{
		// Uses the same LoadPalletsAddressInfo endpoint as the plural method, with a one-element
		// collection expression.
		IdsModel palletModel = new IdsModel { Ids = [palletId] };
		var response = await _httpClient.PostList<IdsModel, PalletAddressInfoDto>("LoadPalletsAddressInfo", palletModel);
		return response.List.ToList();
	}

	public async Task<IList<PalletAddressInfoDto>> LoadPalletsAddressInfoByShipOrdersAsync(IList<long> palletIds, IList<long> shipOrderIds)
	{
		// Pallet ids and ship order ids go together in one model; the ship orders are sent to
		// narrow the rows the server returns.
		PalletAddressInfoByShipOrdersModel model = new PalletAddressInfoByShipOrdersModel { PalletIds = palletIds, ShipOrderIds = shipOrderIds };
		var response = await _httpClient.PostList<PalletAddressInfoByShipOrdersModel, PalletAddressInfoDto>("LoadPalletsAddressInfoByShipOrders", model);
		return response.List.ToList();
	}

	public async Task<bool> SaveOrderNote(TargetNoteModel model)
	{
		// Null notes become an empty list, so the server gets an empty collection rather than a
		// missing one. Each note is converted with the mapper's single-argument Map.
		var dto = new TargetNotesDto
		{
			Id = model.Id,
			Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? []
		};

		return await _httpClient.Post<TargetNotesDto, bool>("SaveOrderNote", dto);
	}

	public async Task<IList<ShipOrderPalletDto>> LoadLinkedShipOrders(IList<long> customerIds, IList<long> skippedShipOrderIds, long warehouseId)
	{
		// The filter takes customers, ship orders to skip, and the warehouse, in that order.
		var filter = new ShipOrderPalletFilter(customerIds, skippedShipOrderIds, warehouseId);
		var response = await _httpClient.PostList<ShipOrderPalletFilter, ShipOrderPalletDto>("LoadLinkedShipOrders", filter);
		return response.List.ToList();
	}

	public async Task<int> LoadLinkedShipOrdersCounters(IList<long> customerIds, IList<long> skippedPalletIds, long warehouseId)
	{
		// Builds the same filter type as LoadLinkedShipOrders and returns one integer count.
		var filter = new ShipOrderPalletFilter(customerIds, skippedPalletIds, warehouseId);
		return await _httpClient.Post<ShipOrderPalletFilter, int>("LoadLinkedShipOrdersCounters", filter);
	}

	public async Task<IList<PalletItemModel>> LoadPalletInStockInfo(long id)
	{
		var response = await _httpClient.GetList<object, PalletItemModel>("LoadPalletInStockInfo", new { id });
		// The two null-conditionals give null if the response or its List is null.
		return response?.List?.ToList();
	}

	public async Task<PalletOverviewResultDto> LoadFullOverviewAsync(string number)
	{
		// LoadOverview with full set true; LoadOverviewAsync below calls the same action with full
		// false.
		return await _httpClient.Get<object, PalletOverviewResultDto>("LoadOverview", new { number, full = true });
	}

	public async Task<PalletOverviewResultDto> LoadOverviewAsync(string number)
	{
		return await _httpClient.Get<object, PalletOverviewResultDto>("LoadOverview", new { number, full = false });
	}

	#region Private Methods

	/// <summary>
	/// Builds a new PalletListModel from a row, copying fields one for one. Ship and transfer order
	/// values are assigned as they come from the DTO.
	/// </summary>
	private PalletListModel MapToModel(PalletListDto dto)
	{
		// Each note is mapped with BusinessObjectType.Pallet as its owner type. A null Notes gives
		// an empty list, so the model never holds a null collection.
		var notes = dto.Notes?.Select(x => _orderNoteMapper.Map(x, BusinessObjectType.Pallet)).ToList() ?? [];

		return new PalletListModel
		{
			Id = dto.Id,
			Name = dto.Name,
			InventoryLocationId = dto.InventoryLocationId,
			InventoryLocationName = dto.InventoryLocationName,
			CreateDate = dto.CreateDate,
			Barcode = dto.Barcode,
			WarehouseId = dto.WarehouseId,
			WarehouseName = dto.WarehouseName,
			Status = dto.Status,
			TransferOrderInfo = dto.TransferOrderInfo,
			ShipOrders = dto.ShipOrders,
			TransferOrders = dto.TransferOrders,
			Notes = new System.Collections.ObjectModel.ObservableCollection<OrderNoteModel>(notes),
			Deleted = dto.Deleted,
			ReceivedDate = dto.ReceivedDate,
			IsOpenPallet = dto.IsOpenPallet
		};
	}

	#endregion
}
