/*
 * Client-side wrapper that turns approval-reason operations into calls on an HttpApiClient. The
 * constructor sets the client's root segments once. After that, each method passes its own name,
 * via nameof, with its arguments and returns the typed reply, and list calls unwrap the reply's
 * List.
 */
using OMS.Core.Base;
using Flurl.Http;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.ApprovalReason;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class ApprovalReasonService : ISearchService<ApprovalReasonListItemDto, ApprovalReasonFilter>
    {
        private readonly HttpApiClient _httpClient;

        public ApprovalReasonService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Changes state on the injected client itself, before any method below uses it.
            _httpClient.SetRootSegments("Dictionaries", "ApprovalReason");
        }

        /// <summary>
        /// An empty anonymous object carries no query values, and the caller gets the reply's List
        /// as returned, with no copy made.
        /// </summary>
        public async Task<IList<NameDescriptionDto>> GetAll() => (await _httpClient.GetList<object, NameDescriptionDto>(nameof(GetAll), new { })).List;

        public async Task<IList<ApprovalReasonListItemDto>> Search(ApprovalReasonFilter filter) =>
            (await _httpClient.PostList<ApprovalReasonFilter, ApprovalReasonListItemDto>(nameof(Search), filter)).List;

        public async Task<ApprovalReasonDto> Save(ApprovalReasonDto model) =>
            await _httpClient.Post<ApprovalReasonDto, ApprovalReasonDto>(nameof(Save), model);

        public async Task<bool> NameUnique(long? id, string name) => await _httpClient.Get<object, bool>(nameof(NameUnique), new { id, name });

        public async Task<ApprovalReasonDto> Get(long id) => await _httpClient.Get<object, ApprovalReasonDto>(nameof(Get), new { id });

        public async Task<bool> IsInUse(long id) => await _httpClient.Get<object, bool>(nameof(IsInUse), new { id });
        public async Task<bool> DeleteById(long id) => await _httpClient.Post<IdModel, bool>(nameof(DeleteById), new IdModel { Id = id });
    }
}
