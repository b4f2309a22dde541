/*
 * Loads item price levels from the item/ItemPriceLevel endpoints, either for one item through a
 * GET or for several through a POSTed model, and returns concrete lists.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Pricing;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Item
{
    public class ItemPriceLevelService
	{
		private readonly HttpApiClient _httpClient;

		public ItemPriceLevelService(HttpApiClient httpClient)
		{
			_httpClient = httpClient;
			_httpClient.SetRootSegments("item", "ItemPriceLevel");
		}

		public async Task<List<ItemPriceLevelDto>> LoadByItemId(long itemId, bool includeWarehouse)
		{
			// itemId and includeWarehouse are sent as two members of one anonymous object.
			var serviceData = await _httpClient.GetList<dynamic, ItemPriceLevelDto>("LoadByItemId", new
			{
				itemId,
				includeWarehouse
			});

			return serviceData.List.ToList();
		}

        /// <summary>
        /// Awaits the POST, then copies its List into a new List&lt;ItemPriceLevelDto&gt;.
        /// </summary>
        public async Task<List<ItemPriceLevelDto>> LoadByItemIds(ItemPriceLevelModel model) =>
            (await _httpClient.PostList<ItemPriceLevelModel, ItemPriceLevelDto>("LoadByItemIds", model)).List.ToList();
    }
}
