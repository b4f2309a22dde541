/*
 * Proxy for the color-selector dictionary: listing, searching, saving, loading and bulk deleting
 * go through the injected HttpApiClient under the "Dictionaries"/"ColorSelector" root segments set
 * in the constructor.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class ColorSelectorService : ISearchService<ColorSelectorDto, ColorSelectorFilter>
    {
        private readonly HttpApiClient _httpClient;

        public ColorSelectorService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "ColorSelector");
        }

        public async Task<IList<ColorSelectorDto>> GetAll()
        {
            // An empty anonymous object is passed, so the request carries no arguments.
            return (await _httpClient.GetList<object, ColorSelectorDto>(nameof(GetAll), new { })).List;
        }

        public async Task<IList<ColorSelectorDto>> Search(ColorSelectorFilter filter)
        {
            return (await _httpClient.PostList<ColorSelectorFilter, ColorSelectorDto>(nameof(Search), filter)).List;
        }

        public async Task<long?> Save(ColorSelectorDto model)
        {
            // Save answers with a nullable id instead of the stored DTO, so a caller that wants
            // the saved record reads it back with Get.
            return await _httpClient.Post<ColorSelectorDto, long?>(nameof(Save), model);
        }

        public async Task<ColorSelectorDto> Get(long id)
        {
            return await _httpClient.Get<object, ColorSelectorDto>(nameof(Get), new {id});
        }

        public async Task<bool> DeleteByIds(IList<long> ids)
        {
            // The ids are wrapped in an IdsModel body, and one bool comes back for the whole list.
            return await _httpClient.Post<IdsModel, bool>(nameof(DeleteByIds), new IdsModel {Ids = ids});
        }
    }
}
