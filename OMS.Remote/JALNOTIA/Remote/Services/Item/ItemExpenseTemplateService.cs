/*
 * Calls the remote expense-template endpoints under the Item/ItemExpenseTemplate root to search,
 * load, save, check names and delete. The paging-style Search builds an ItemExpenseFilter and
 * delegates to the filter-based Search. Both List methods post to the same List endpoint, and the
 * second one asks for selling items along with extra pricing context.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Enums;
using OMS.Models.Shared.Item.ExpenseTemplate;
using OMS.Models.Shared.Item.ExpenseTemplate.Filters;
using OMS.Remote.Services.Interfaces;
using OMS.UnitOfMeasure.Models.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Item
{
    public class ItemExpenseTemplateService :
        ISearchService<ExpenseTemplateListItemDto, ItemExpenseFilter>
    {
        private readonly HttpApiClient _httpClient;

        public ItemExpenseTemplateService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Item", "ItemExpenseTemplate");
        }


        /// <summary>
        /// Copies the text search into Name and keeps Skip and Take. Paging therefore comes from
        /// the SearchFilterModel, while the item ids and the mode come from the caller.
        /// </summary>
        public async Task<IList<ExpenseTemplateListItemDto>> Search(SearchFilterModel filterModel, IList<long> itemIds,
            ExpenseTemplateSearchMode searchMode) =>
            await Search(new ItemExpenseFilter()
            {
                Name = filterModel.Search,
                Skip = filterModel.Skip,
                Take = filterModel.Take,
                ItemIds = itemIds,
                SearchMode = searchMode
            });

        public async Task<IList<ExpenseTemplateListItemDto>> Search(ItemExpenseFilter filterModel)
        {
            var data = await _httpClient.PostList<ItemExpenseFilter, ExpenseTemplateListItemDto>("Search", filterModel);

            return data.List.ToList();
        }

        /// <summary>
        /// The anonymous object carries the id as a single member named id for the GET request.
        /// </summary>
        public async Task<ExpenseTemplateDto> Get(long id) =>
            await _httpClient.Get<dynamic, ExpenseTemplateDto>("Get", new { id });

        public async Task<IList<ExpenseTemplateDto>> List(IList<long> ids)
        {
            var data = await _httpClient.PostList<LoadItemExpenseTemplateListModel, ExpenseTemplateDto>("List", new LoadItemExpenseTemplateListModel
            {
                Ids = ids
            });

            return data.List.ToList();
        }

        public async Task<IList<ExpenseTemplateDto>> ListWithSellingItems(IList<long> ids,
            UnitOfMeasureBusinessObjectType? uomType,
            long? customerId,
            long? warehouseId,
            long? allocationWarehouseId)
        {
            // Uses the same List endpoint as List above, but sets LoadSellingItems to true. The
            // nullable UOM type, customer and warehouse values are passed as given, including
            // null.
            var data = await _httpClient.PostList<LoadItemExpenseTemplateListModel, ExpenseTemplateDto>("List", new LoadItemExpenseTemplateListModel
            {
                Ids = ids,
                UOMType = uomType,
                CustomerId = customerId,
                WarehouseId = warehouseId,
                AllocationWarehouseId = allocationWarehouseId,
                LoadSellingItems = true
            });

            return data.List.ToList();
        }

        /// <summary>
        /// Posts the whole template and returns the long value the server sends back.
        /// </summary>
        public async Task<long> Save(ExpenseTemplateDto model) =>
            await _httpClient.Post<ExpenseTemplateDto, long>("Save", model);

        /// <summary>
        /// The name is sent together with the nullable id and itemId, each passed as given.
        /// </summary>
        public async Task<bool> IsNameUnique(string name, long? id, long? itemId)
            => await _httpClient.Get<dynamic, bool>("IsNameUnique", new { name, id, itemId });

        /// <summary>
        /// The id is wrapped in an IdModel and sent as a POST, not a GET.
        /// </summary>
        public async Task<bool> Delete(long id) =>
            await _httpClient.Post<Models.Shared.Base.IdModel, bool>("Delete", new Models.Shared.Base.IdModel
            {
                Id = id
            });
    }
}
