/*
 * Proxy for the carrier-group dictionary: searching, loading, saving, deleting and name-uniqueness
 * checks go through the injected HttpApiClient under the "Dictionaries"/"CarrierGroup" root
 * segments set in the constructor. Groups are keyed by Guid, unlike the long ids of the other
 * dictionaries here.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class CarrierGroupService : ISearchService<CarrierGroupDto, CarrierGroupFilter>
    {
        private readonly HttpApiClient _httpClient;

        public CarrierGroupService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "CarrierGroup");
        }

        public async Task<IList<CarrierGroupDto>> Search(CarrierGroupFilter filter)
        {
            return (await _httpClient.PostList<CarrierGroupFilter, CarrierGroupDto>(nameof(Search), filter)).List;
        }

        public async Task<CarrierGroupDto> Get(Guid id)
        {
            return await _httpClient.Get<object, CarrierGroupDto>(nameof(Get), new { id });
        }

        public async Task<CarrierGroupSaveResult> Save(CarrierGroupDto model)
        {
            // Save answers with a CarrierGroupSaveResult rather than the stored group.
            return await _httpClient.Post<CarrierGroupDto, CarrierGroupSaveResult>(nameof(Save), model);
        }

        public async Task<bool> Delete(Guid id)
        {
            // The id is posted inside an anonymous object, not an IdModel, so the body carries a
            // member named id.
            return await _httpClient.Post<object, bool>(nameof(Delete), new { id });
        }

        public async Task<bool> NameUnique(Guid? id, string name)
        {
            return await _httpClient.Get<object, bool>(nameof(NameUnique), new { id, name });
        }
    }
}
