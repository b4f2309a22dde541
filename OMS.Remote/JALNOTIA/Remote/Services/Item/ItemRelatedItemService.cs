/*
 * Saves and loads related items through the item/ItemRelatedItem endpoints. Before each save,
 * RelatedItemModel values are turned into ItemRelatedItemContract values with the injected mapper.
 * In SaveRelatedItems, every model built shares the same RelatedItems instance from data, and a
 * null id stays a null ItemId.
 */
using OMS.Core.Base;
using OMS.Domain.Models.RelatedItem;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.ItemRelatedItem;
using OMS.Remote.Mappers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Item
{
    public class ItemRelatedItemService
    {

        private readonly HttpApiClient _httpClient;
        private readonly ItemRelatedItemMapper _itemRelatedItemMapper;


        public ItemRelatedItemService(HttpApiClient httpClient, ItemRelatedItemMapper itemRelatedItemMapper)
        {
            _httpClient = httpClient;
            _itemRelatedItemMapper = itemRelatedItemMapper;

            _httpClient.SetRootSegments("item", "ItemRelatedItem");
        }


        public async Task<bool> Save(IList<RelatedItemModel> list) =>
            await _httpClient.Post<IList<ItemRelatedItemContract>, bool>("Save", list.Select(_itemRelatedItemMapper.Map).ToList());

		public async Task<IList<ItemRelatedItemDto>> GetRelatedItemsByItemIds(IList<long> itemIds)
		{
            // The item ids are wrapped in an IdsModel to form the POST body.
            var data = await _httpClient.PostList<IdsModel, ItemRelatedItemDto>("GetRelatedItemsByItemIds", new IdsModel
			{
				Ids = itemIds
			});

            return data.List.ToList();
		}

        /// <summary>
        /// Saves the same related rows for every given item: one entry per item id, sent through Save.
        /// </summary>
        public Task<bool> SaveRelatedItems(IList<long?> itemIds, RelatedItemModel data) =>
            Save(itemIds.Select(id => new RelatedItemModel { ItemId = id, RelatedItems = data.RelatedItems }).ToList());
	}
}
