/*
 * Client for inventory-count orders. It covers search and counters for lists, loading, saving and
 * finalizing one order, marking items as damaged or not found, loading a delete plan and deleting,
 * and building order items from a search filter or item ids. Load stamps every returned item with
 * a fresh client-side Guid, and GetItemsAsync goes through Load, so its rows carry those Guids
 * too. Finalize turns a 400 response whose body the refusal parser can read into an
 * InventoryCountFinalizeRefusedException that carries the parsed message; any other failure
 * propagates unchanged.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.InventoryCount.Edit.Search;
using OMS.Models.Shared.InventoryCount.List;
using OMS.Remote.Helpers;
using OMS.Remote.Services.Interfaces;
using OMS.Utils.Exceptions;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	public class InventoryCountService : ISearchService<InventoryCountOrderListItemDto, InventoryCountOrderFilter>
	{
		private readonly HttpApiClient _httpClient;
		/// <summary>
		/// Reads the refusal text out of a 400 response body; only RefusalMessage uses it, on
		/// behalf of Finalize.
		/// </summary>
		private readonly ApiRefusalMessageParser _apiRefusalMessageParser;

		public InventoryCountService(HttpApiClient httpClient, ApiRefusalMessageParser apiRefusalMessageParser)
		{
			_apiRefusalMessageParser = apiRefusalMessageParser;
			_httpClient = httpClient;
			_httpClient.SetRootSegments("InventoryCount");
		}

		public async Task<IList<NameDto>> LoadShortInventoryCountOrders(IList<long> ids)
		{
			var response = await _httpClient.PostList<IdsModel, NameDto>(
				"LoadShortInventoryCountOrders",
				new IdsModel { Ids = ids });
			return response.List.ToList();
		}

		public async Task<InventoryCountOrderDto> Load(long id)
		{
			var orderData = await _httpClient.Get<object, InventoryCountOrderDto>("Load", new { id });
			foreach (var item in orderData.Items)
			{
				// This overwrites whatever identifier the response held, so the same item gets a
				// different UniqueIdentifier on each Load.
				item.UniqueIdentifier = Guid.NewGuid();
			}

			return orderData;
		}

		/// <summary>
		/// The rows of one order, as Load hands them back (each with its fresh client-side Guid).
		/// </summary>
		public async Task<IList<InventoryCountOrderItemDto>> GetItemsAsync(long id)
		{
			var order = await Load(id);
			return order.Items;
		}

		public async Task<InventoryCountOrderDto> Save(
			InventoryCountOrderDto model, bool approve, bool checkComplete = true)
		{
			// approve and checkComplete travel in the contract next to the order, and
			// checkComplete defaults to true.
			return await _httpClient.Post<InventoryCountOrderSaveContract, InventoryCountOrderDto>(
				"Save",
				new InventoryCountOrderSaveContract
				{
					Dto = model,
					Approve = approve,
					CheckComplete = checkComplete
				});
		}

		public async Task<FinalizeInventoryCountItemsResult> Finalize(
			long inventoryCountOrderId, IList<long> inventoryCountOrderItemIds, bool checkComplete = true)
		{
			try
			{
				return await _httpClient.Post<
					FinalizeInventoryCountItemsContract, FinalizeInventoryCountItemsResult>(
						"Finalize",
						new FinalizeInventoryCountItemsContract
						{
							InventoryCountOrderId = inventoryCountOrderId,
							InventoryCountOrderItemIds = inventoryCountOrderItemIds,
							CheckComplete = checkComplete
						});
			}
			catch (RequestException exception) when (RefusalMessage(exception) != null)
			{
				// The filter's result is not kept, so RefusalMessage runs a second time here to
				// get the text that goes into the new exception.
				throw new InventoryCountFinalizeRefusedException(RefusalMessage(exception), exception);
			}
		}

		private string RefusalMessage(RequestException exception)
		{
			// Only a RequestException that wraps a Flurl HTTP exception with status 400 qualifies;
			// a null exception, another inner exception or another status yields null. A 500
			// error, for example, leaves Finalize rethrowing the original RequestException.
			if (exception?.InnerException is not Flurl.Http.FlurlHttpException flurlException
				|| flurlException.StatusCode != 400)
			{
				return null;
			}

			try
			{
				// This blocks on the async body read because RefusalMessage is synchronous for use
				// in an exception filter, which cannot await. Any failure while reading or parsing
				// yields null, so the original exception propagates.
				return _apiRefusalMessageParser.Parse(flurlException.GetResponseStringAsync().GetAwaiter().GetResult());
			}
			catch (Exception)
			{
				return null;
			}
		}

		public async Task<bool> MarkDamaged(long id)
		{
			return await _httpClient.Post<IdModel, bool>("MarkDamaged",
				new IdModel
				{
					Id = id
				});
		}

		public async Task<bool> MarkNotFound(IList<long> inventoryCountOrderItemIds)
		{
			return await _httpClient.Post<IdsModel, bool>("MarkNotFound",
				new IdsModel
				{
					Ids = inventoryCountOrderItemIds
				});
		}

		public async Task<InventoryCountOrderDeletePlanDto> LoadDeletePlan(long id)
		{
			return await _httpClient.Post<IdModel, InventoryCountOrderDeletePlanDto>(
				"LoadDeletePlan", new IdModel { Id = id });
		}

		public async Task<InventoryCountOrderBatchDeleteResult> Delete(long id)
		{
			// Posts a single id to the DeleteBatch action and returns a batch delete result;
			// LoadDeletePlan above takes the same IdModel.
			return await _httpClient.Post<IdModel, InventoryCountOrderBatchDeleteResult>(
				"DeleteBatch", new IdModel { Id = id });
			
		}

		public async Task<IList<InventoryCountOrderListItemDto>> Search(InventoryCountOrderFilter filter)
		{
			var response = await _httpClient
				.PostList<InventoryCountOrderFilter, InventoryCountOrderListItemDto>("Search", filter);
			return response.List;
		}

		public async Task<InventoryCountOrderCounters> LoadCounters(InventoryCountOrderFilter filter)
		{
			// If the filter has no counter token source, default is passed, which is a token that
			// never cancels, so the call cannot be cancelled.
			var cts = filter.GetCounterCancellationToken();
			return await _httpClient.Post<
					InventoryCountOrderFilter, InventoryCountOrderCounters>(
				"LoadCounters", filter, cancellationToken: cts?.Token ?? default);
		}

		public async Task<CreateItemsFromSearchResult> CreateItemsFromSearch(
			InventoryCountOrderSearchItemFilter filter, long? locationId, bool isPresetLocation, bool skipLocation)
		{
			// locationId is sent as PresetLocationId, and isPresetLocation and skipLocation go
			// along as separate flags.
			var request = new CreateInventoryCountOrderItemsFromSearchModel
			{
				Filter = filter,
				PresetLocationId = locationId,
				IsPresetLocation = isPresetLocation,
				SkipLocation = skipLocation
			};
			return await _httpClient.Post<CreateInventoryCountOrderItemsFromSearchModel, CreateItemsFromSearchResult>(
				"CreateItemsFromSearch", request);
		}

		public async Task<IList<InventoryCountOrderItemDto>> GetByItemIds(IList<long> itemIds, long warehouseId)
		{
			var request = new GetInventoryCountOrderItemsByItemIdModel
			{
				Ids = itemIds,
				WarehouseId = warehouseId
			};
			var response = await _httpClient
				.PostList<GetInventoryCountOrderItemsByItemIdModel, InventoryCountOrderItemDto>(
					"GetByItemIds", request);
			return response.List.ToList();
		}
	}
}
