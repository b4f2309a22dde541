/*
 * Saves one inventory-count order item by posting the DTO to the InventoryCountItem root's Save
 * action, and returns the long the server answers with.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.InventoryCount.List;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.InventoryCount
{
	public class InventoryCountItemService
	{
		private readonly HttpApiClient _httpClient;

		public InventoryCountItemService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("InventoryCountItem");
		}

		public async Task<long> Save(InventoryCountOrderItemDto model)
		{
			return await _httpClient.Post<InventoryCountOrderItemDto, long>("Save", model);
		}
	}
}
