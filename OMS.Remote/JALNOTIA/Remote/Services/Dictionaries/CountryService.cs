/*
 * Proxy for the country dictionary, sent through the injected HttpApiClient under the
 * "Dictionaries"/"Country" root segments set in the constructor. Add and Update are thin wrappers
 * over Save: Add keeps only the returned id, and Update stamps the id onto the model first.
 * GetMyCountry takes no arguments.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Country;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class CountryService : ISearchService<CountryDto, SearchFilterModel>
    {
        private readonly HttpApiClient _httpClient;

        public CountryService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "Country");
        }
        public async Task<IList<CountryDto>> GetAll()
        {
            return (await _httpClient.GetList<object, CountryDto>(nameof(GetAll), new { })).List;
        }

        public async Task<IList<CountryDto>> Search(SearchFilterModel filter)
        {
            return (await _httpClient.PostList<NameFilter, CountryDto>(nameof(Search), filter.GetNameFilter())).List;
        }

        public async Task<CountryDto> Save(CountryDto model)
        {
            return await _httpClient.Post<CountryDto, CountryDto>(nameof(Save), model);
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>(nameof(NameUnique), new {id, name});
        }

        public async Task<CountryDto> Get(long id)
        {
            return await _httpClient.Get<object, CountryDto>(nameof(Get), new { id });
        }

        public async Task<bool> IsInUse(long id)
        {
            // The anonymous member is named id, taken from the parameter name.
            return await _httpClient.Get<object, bool>(nameof(IsInUse), new { id });
        }

        public async Task<bool> DeleteById(long id)
        {
            return await _httpClient.Post<IdModel, bool>(nameof(DeleteById), new IdModel {Id = id});
        }

        /// <summary>
        /// Stores a new country through Save and gives the id the server assigned.
        /// </summary>
        public async Task<long> Add(CountryDto model)
        {
            // A null Id in the saved reply becomes 0, so the caller sees 0 when no id comes back.
            return (await Save(model)).Id ?? 0;
        }

        /// <summary>
        /// Stores the changes of the country with the given id through Save.
        /// </summary>
        public async Task<CountryDto> Update(long id, CountryDto model)
        {
            // This writes into the caller's object, so the passed model keeps the new Id after the
            // call.
            model.Id = id;
            return await Save(model);
        }

        public async Task<CountryDto> GetMyCountry()
        {
            // Uses the single-type Get overload, so no argument object is sent.
            return await _httpClient.Get<CountryDto>(nameof(GetMyCountry));
        }
    }
}
