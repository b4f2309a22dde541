/*
 * Proxy for the carrier dictionary, sent through the injected HttpApiClient under the
 * "Dictionaries"/"Carrier" root segments set in the constructor. Both Search overloads end in one
 * POST to the "Search" action; the NameFilter overload only builds a CarrierFilter first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries
{
    public class CarrierService : ISearchService<CarrierDto, CarrierFilter>
    {
        private readonly HttpApiClient _httpClient;
        public CarrierService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "Carrier");
        }

        public async Task<CarrierDto> Get(long id)
        {
            return await _httpClient.Get<object, CarrierDto>(nameof(Get), new { id });
        }

        /// <summary>
        /// carrierTypes is stored as given, so a null list reaches the filter as null.
        /// </summary>
        public async Task<IList<CarrierDto>> Search(NameFilter filter, IList<CarrierType> carrierTypes)
        {
            // Only Name, Query, Skip and Take are copied, plus the carrier types; any other
            // NameFilter member, such as CurrentId, is not carried over.
            var carrierFilter = new CarrierFilter
            {
                Name = filter.Name,
                Query = filter.Query,
                Skip = filter.Skip,
                Take = filter.Take,
                CarrierTypes = carrierTypes
            };

            return await Search(carrierFilter);
        }

        public async Task<IList<CarrierDto>> Search(CarrierFilter filter)
        {
            return (await _httpClient.PostList<CarrierFilter, CarrierDto>(nameof(Search), filter)).List;
        }

        public async Task<CarrierDto> Save(CarrierDto model)
        {
            return await _httpClient.Post<CarrierDto, CarrierDto>(nameof(Save), model);
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            // The literal is the same string that nameof(NameUnique) would give.
            return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }
    }
}
