using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Currency;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    /// <summary>
    /// Searches with a NameFilter sent as it is, with no conversion from a generic filter.
    /// </summary>
    public class CurrencyService : ISearchService<CurrencyDto, NameFilter>
    {
        private readonly HttpApiClient _httpClient;
        public CurrencyService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            // Scopes every request from this client to Dictionaries/Currency.
            _httpClient.SetRootSegments("Dictionaries", "Currency");
        }

        public async Task<CurrencyDto> Get(long id)
        {
            return await _httpClient.Get<object, CurrencyDto>(nameof(Get), new { id });
        }

        public async Task<IList<CurrencyDto>> Search(NameFilter filter)
        {
            return (await _httpClient.PostList<NameFilter, CurrencyDto>(nameof(Search), filter)).List;
        }

        public async Task<long> Save(CurrencyDto model)
        {
            // Returns a non-nullable long, so the response must carry a number; unlike the color
            // service, there is no null result to signal that nothing was saved.
            return await _httpClient.Post<CurrencyDto, long>(nameof(Save), model);
        }

        /// <summary>
        /// Stores a new currency through Save and gives its new id.
        /// </summary>
        public Task<long> Add(CurrencyDto model)
        {
            return Save(model);
        }

        /// <summary>
        /// Stores the changes of the currency with the given id through Save and gives the stored record.
        /// </summary>
        public async Task<CurrencyDto> Update(long id, CurrencyDto model)
        {
            model.Id = id;
            await Save(model);
            return await Get(id);
        }
    }
}
