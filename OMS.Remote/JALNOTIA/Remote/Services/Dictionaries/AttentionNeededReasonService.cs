/*
 * Client-side proxy for the attention-needed reason dictionary and for flagging orders: each
 * method forwards its arguments through the injected HttpApiClient and returns the deserialized
 * reply. The constructor has to run first, because it sets the
 * "Dictionaries"/"AttentionNeededReason" root segments on that client. Every method then names its
 * action, mostly with nameof, so the action string matches the method name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class AttentionNeededReasonService : ISearchService<AttentionNeededReasonListItemDto, AttentionNeededReasonFilter>
    {
        /// <summary>
        /// The root segments are stored on this client instance, not in the service.
        /// </summary>
        private readonly HttpApiClient _httpClient;

        public AttentionNeededReasonService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "AttentionNeededReason");
        }

        public async Task<AttentionNeededReasonDto> MarkAttentionNeeded(MarkAttentionNeededContract contract)
        {
            return await _httpClient.Post<MarkAttentionNeededContract, AttentionNeededReasonDto>(
                nameof(MarkAttentionNeeded), contract);
        }

        public async Task<bool> MarkNoAttentionNeeded(IdTypeModel order)
        {
            return await _httpClient.Post<IdTypeModel, bool>(
                nameof(MarkNoAttentionNeeded), order);
        }

        public async Task<bool> MarkNoAttentionNeeded(IList<IdTypeModel> orders)
        {
            // A literal is used because nameof here would give "MarkNoAttentionNeeded", the same
            // action name as the single-order overload.
            return await _httpClient.Post<IList<IdTypeModel>, bool>("MarkNoAttentionNeededBulk",orders);
        }

        public async Task<bool> IsInUse(long attentionId)
        {
            // The anonymous member takes the parameter's name, so renaming attentionId changes the
            // member name the client receives.
            return await _httpClient.Get<object, bool>(nameof(IsInUse), new { attentionId });
        }

        public async Task<IList<AttentionNeededReasonListItemDto>> Search(AttentionNeededReasonFilter filter)
        {
            // Only the List of the paged reply is returned; anything else in that wrapper is
            // dropped.
            return (await _httpClient.PostList<AttentionNeededReasonFilter, AttentionNeededReasonListItemDto>(
                    nameof(Search), filter)).List;
        }

        public async Task<AttentionNeededReasonDto> Save(AttentionNeededReasonDto model)
        {
            return await _httpClient.Post<AttentionNeededReasonDto, AttentionNeededReasonDto>(nameof(Save), model);
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>(nameof(NameUnique), new { id, name });
        }

        public async Task<AttentionNeededReasonDto> Get(long id)
        {
            return await _httpClient.Get<object, AttentionNeededReasonDto>(nameof(Get), new { id });
        }

        public async Task<bool> DeleteById(long id)
        {
            // The id is wrapped in an IdModel body rather than sent as a bare value.
            return await _httpClient.Post<IdModel, bool>(nameof(DeleteById), new IdModel {Id = id});
        }
    }
}
