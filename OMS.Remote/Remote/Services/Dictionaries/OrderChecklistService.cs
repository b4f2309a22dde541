/*
 * Calls the order checklist dictionary endpoints through the injected HttpApiClient, covering
 * search, save, checklist log saving, fetching, deletion and usage checks. The three Search
 * overloads all post an OrderChecklistFilter to the same Search action. The two that take a
 * NameFilter build that filter themselves from a few of its fields. Log entries can be saved one
 * at a time or as a list in a single request.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries 
{ 
    public class OrderChecklistService :ISearchService<OrderChecklistDto, OrderChecklistFilter> 
    {
        private readonly HttpApiClient _httpClient;
        public OrderChecklistService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "OrderChecklist");
        }

        /// <summary>
        /// Only Name, Skip and Take are copied from the name filter, plus the business object type;
        /// other NameFilter fields, such as ordering and query text, are not sent.
        /// </summary>
        public async Task<IList<OrderChecklistDto>> Search(NameFilter filter, BusinessObjectType type)
        {
            var data = await _httpClient.PostList<OrderChecklistFilter, OrderChecklistDto>("Search", new OrderChecklistFilter()
            {
                Name = filter.Name,
                Skip = filter.Skip,
                Type = type,
                Take = filter.Take
            });

            return data.List;
        }

        /// <summary>
        /// Works like the overload above but without Type, so the filter's Type keeps its default
        /// value.
        /// </summary>
        public async Task<IList<OrderChecklistDto>> Search(NameFilter filter)
        {
            var data = await _httpClient.PostList<OrderChecklistFilter, OrderChecklistDto>("Search", new OrderChecklistFilter()
            {
                Name = filter.Name,
                Skip = filter.Skip,
                Take = filter.Take
            });

            return data.List;
        }        
        
        public async Task<IList<OrderChecklistDto>> Search(OrderChecklistFilter filter)
        {
            var data = await _httpClient.PostList<OrderChecklistFilter, OrderChecklistDto>("Search", filter);

            return data.List;
        }

        public async Task<bool> Save(OrderChecklistDto model) => await _httpClient.Post<OrderChecklistDto, bool>("Save", model);

        public async Task<bool> SaveOrderChecklistLog(SaveOrderChecklistLogModel model) => await _httpClient.Post<SaveOrderChecklistLogModel, bool>("SaveOrderChecklistLog", model);                

        public async Task<bool> BulkSaveOrderChecklistLog(IList<SaveOrderChecklistLogModel> models) => await _httpClient.Post<IList<SaveOrderChecklistLogModel>, bool>("BulkSaveOrderChecklistLog", models);

        public async Task<OrderChecklistDto> Get(long id) => await _httpClient.Get<object, OrderChecklistDto>("Get", new { id });

        /// <summary>
        /// The ids are wrapped in an IdsModel so the whole list goes out in one request.
        /// </summary>
        public async Task<bool> DeleteOrderChecklistItems(IList<long> ids) => await _httpClient.Post<IdsModel, bool>("DeleteOrderChecklistItems", new IdsModel { Ids = ids });

        /// <summary>
        /// The parentId argument is sent as the Id of an IdModel.
        /// </summary>
        public async Task<bool> DeleteById(long parentId) => await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = parentId });

        /// <summary>
        /// Deletes every checklist in one request.
        /// </summary>
        public async Task<bool> DeleteAll() => await _httpClient.Post<object, bool>("DeleteAll", new { });

        public async Task<bool> IsInUse(long id) => await _httpClient.Get<object, bool>("IsInUse", new { id });
    } 
}
