/*
 * Wraps the label dictionary's remote endpoints: each method builds a request object, hands it
 * with an action name to the injected HttpApiClient, and unwraps the response. Reads use Get or
 * GetList with an anonymous argument object, while writes and searches use Post or PostList with a
 * typed model. Calls that return lists take the List property of the client's result. The
 * name-filter search is first converted by the private Map, then reaches the same Search action as
 * the typed overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.DocumentTag;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Label;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries 
{ 
    public class LabelService : ISearchService<LabelDto, LabelFilter> 
    {
        private readonly HttpApiClient _httpClient;

        public LabelService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            // The root segments are set once on the injected client instance, so every later call
            // passes only its bare action name and relies on this setting staying in place.
            _httpClient.SetRootSegments("Dictionaries", "Label");
        }

        public async Task<IList<LabelDto>> GetAll()
        {
            var data = await _httpClient.GetList<object, LabelDto>("GetAll", new { });

            return data.List;
        }

        public async Task<IList<LabelDto>> Search(SearchFilterModel filter)
        {
            // The generic search filter is reduced to a name filter and copied into a LabelFilter,
            // so both Search overloads post the same type to the same action.
            var apiFilter = this.Map(filter.GetNameFilter());
            var data = await _httpClient.PostList<LabelFilter, LabelDto>("Search", apiFilter);

            return data.List;
        }
        
        public async Task<IList<LabelDto>> Search(LabelFilter filter)
        {
            var data = await _httpClient.PostList<LabelFilter, LabelDto>("Search", filter);

            return data.List;
        }

        public async Task<long> Save(LabelDto model) => await _httpClient.Post<LabelDto, long>("Save", model);

        public async Task<LabelDto> Get(long id) => await _httpClient.Get<object, LabelDto>("Get", new { id });

        public async Task<IList<LabelDto>> GetRelatedDocumentTags(UserTaskEntityType entityType, long entityId)
        {
            var data = await _httpClient.GetList<object, LabelDto>("GetRelatedDocumentTags", new { entityType, entityId });

            return data.List;
        }

        public async Task<bool> AssignGeneralTag(BusinessObjectType entityType, IList<long> entityIds, long labelId, bool createTask, AssignGeneralTagTaskModel task)
        {
            // The task is attached only when createTask is true; for example, createTask false
            // with a filled task still sends Task as null.
            var data = new AssignGeneralTagModel
            {
                EntityType = entityType,
                EntityIds = entityIds,
                LabelId = labelId,
                CreateTask = createTask,
                Task = createTask ? task : null                
            };

            return await _httpClient.Post<AssignGeneralTagModel, bool>("AssignGeneralTag", data);
        }

        public async Task<bool> NameUnique(long? id, string name) => await _httpClient.Get<object, bool>("NameUnique", new { id, name });

        public async Task<bool> IsInUse(long id) => await _httpClient.Get<object, bool>("IsInUse", new { id });

        public async Task<bool> DeleteById(long id) => await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });

        public async Task<IList<TargetLabelObjectDto>> GetTargetObjects(IList<long> orderIds, BusinessObjectType orderType)
        {
            // Every order id is paired with the same orderType, so ids 5 and 9 with one type
            // become two IdTypeModel entries of that type; an empty id list posts an empty list.
            var data = await _httpClient.PostList<IList<IdTypeModel>, TargetLabelObjectDto>("GetTargetObjects",
                (IList<IdTypeModel>)orderIds.Select(x => new IdTypeModel { Id = x, BusinessObjectType = orderType }).ToList());

            return data.List;
        }

        public async Task<IList<TargetLabelObjectDto>> SaveTargetObjects(IList<TargetLabelObjectDto> objects)
        {
            var data = await _httpClient.PostList<IList<TargetLabelObjectDto>, TargetLabelObjectDto>("SaveTargetObjects", objects);

            return data.List;
        }

        /// <summary>
        /// Copies eleven paging, sorting, date and text fields from the name filter; any other
        /// LabelFilter member keeps its default value.
        /// </summary>
        private LabelFilter Map(NameFilter filter) => new LabelFilter
        {
            CurrentId = filter.CurrentId,
            IsExtendedSearch = filter.IsExtendedSearch,
            Name = filter.Name,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            Skip = filter.Skip,
            Take = filter.Take,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo,
            UtcHourOffSet = filter.UtcHourOffSet
        };
    } 
}
