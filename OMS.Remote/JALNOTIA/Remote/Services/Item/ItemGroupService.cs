/*
 * Wraps the remote ItemGroup endpoints under the item/ItemGroup root. These cover loading item
 * settings and saving them from the quick view, listing groups and categories, detaching an item,
 * and checking bill-of-materials data. Reads use Get or GetList with an anonymous parameter
 * object, and changes use Post.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.ItemGroup;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Item
{
    public class ItemGroupService
    {
        private readonly HttpApiClient _httpClient;

        public ItemGroupService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("item", "ItemGroup");
        }

        /// <summary>
        /// The anonymous member is named Id and carries itemId. LoadCategories does the same, while
        /// the other methods send a lowercase id.
        /// </summary>
        public async Task<ItemSettingsDto> LoadItemSettingsAsync(long itemId) =>
            await _httpClient.Get<dynamic, ItemSettingsDto>("LoadItemSettings", new
            {
                Id = itemId
            });

		public async Task<bool> DetachItem(long id) =>
			await _httpClient.Post<dynamic, bool>("DetachItem", new
			{
				id
			});

		public async Task<IList<ItemGroupItemDto>> LoadGroups(long id)
		{
            // Requests the LoadByItemId endpoint with the given id and copies the returned list.
            var data = await _httpClient.GetList<dynamic, ItemGroupItemDto>("LoadByItemId", new
			{
				id
			});

			return data.List.ToList();
		}

		public async Task<bool> IsItemPartBillOfMaterials(long id) =>
			await _httpClient.Get<dynamic, bool>("IsItemPartBillOfMaterials", new
			{
				id
			});

		public async Task<IList<BillOfMaterialItemInfoDto>> LoadAssemblyItemBillOfMaterialInfo(long id)
		{
			var data = await _httpClient.GetList<dynamic, BillOfMaterialItemInfoDto>("LoadAssemblyItemBillOfMaterialInfo", new
			{
				id
			});
			return data.List.ToList();
		}

        /// <summary>
        /// Posts the full settings DTO, the same type that LoadItemSettingsAsync returns, and
        /// returns the server's bool.
        /// </summary>
        public async Task<bool> SaveItemSettingsFromQuickView(ItemSettingsDto dto) =>
            await _httpClient.Post<ItemSettingsDto, bool>("SaveItemSettingsFromQuickView", dto);

		public async Task<IList<ItemGroupCategoryDto>> LoadCategories(long itemId)
		{
			var data = await _httpClient.GetList<dynamic, ItemGroupCategoryDto>("LoadCategories", new
			{
				Id = itemId
			});

			return data.List.ToList();
		}
	}
}
