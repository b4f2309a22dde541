/*
 * Client-side wrapper for the inventory-count attention endpoints. It searches attention items,
 * loads a per-warehouse summary, assigns a location to a batch of items by id or dismisses them
 * with a reason, and asks the server to generate count orders from them. The constructor sets the
 * client's root segment before any call is made. Each method then names only its action, makes one
 * HTTP call and returns what the server answers.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Attention;
using OMS.Models.Shared.InventoryCount.List;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	public class InventoryCountAttentionService : ISearchService<InventoryCountAttentionItemDto, InventoryCountAttentionFilter>
	{
		private readonly HttpApiClient _httpClient;

		public InventoryCountAttentionService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("InventoryCountAttention");
		}

		public async Task<IList<InventoryCountAttentionItemDto>> Search(InventoryCountAttentionFilter filter)
		{
			var response = await _httpClient.PostList<InventoryCountAttentionFilter, InventoryCountAttentionItemDto>(
				"SearchAttentionItems",
				filter);
			// Only the list is returned, and any other part of the list response is dropped.
			return response.List;
		}

		public async Task<InventoryCountAttentionSummaryDto> LoadSummary(long warehouseId)
		{
			return await _httpClient.Get<object, InventoryCountAttentionSummaryDto>(
				"LoadAttentionSummary",
				new { warehouseId });
		}

		public async Task<int> AssignLocation(IList<Guid> ids, long inventoryLocationId)
		{
			return await _httpClient.Post<object, int>(
				"AssignLocationToAttentionItems",
				new
				{
					ids,
					inventoryLocationId
				});
		}

		public async Task<int> Dismiss(IList<Guid> ids, string dismissReasonText)
		{
			return await _httpClient.Post<object, int>(
				"DismissAttentionItems",
				new
				{
					ids,
					dismissReasonText
				});
		}

		/// <summary>
		/// maxLinesPerSheet defaults to 0 and assignedUserId to null; both are sent as they are, so
		/// the server decides what those values mean.
		/// </summary>
		public async Task<InventoryCountAttentionGenerationResult> GenerateCountOrders(
			long warehouseId, int maxLinesPerSheet = 0, long? assignedUserId = null)
		{
			return await _httpClient.Post<object, InventoryCountAttentionGenerationResult>(
				"GenerateCountOrdersFromAttentionItems",
				new
				{
					warehouseId,
					maxLinesPerSheet,
					assignedUserId
				});
		}
	}
}
