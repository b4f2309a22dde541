/*
 * Proxy for the brand dictionary, including brand settings and a brand's customer purchase-order
 * history, all sent through the injected HttpApiClient after the constructor sets the
 * "Dictionaries"/"Brand" root segments on it. The class implements ISearchService three times, so
 * Search is overloaded by filter type. Two of the overloads reach the same "Search" action with
 * different bodies, while the history search has its own action name. Id lists for the in-use
 * check and the bulk delete travel wrapped in an IdsModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.BrandSettings;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class BrandService : 
        ISearchService<BrandDto, BrandsFilter>,
        ISearchService<PurchaseOrderHistoryListItemDto, BrandCustomerPoHistoryFilter>,
        ISearchService<BrandDto, SearchFilterModel>
    {
        private readonly HttpApiClient _httpClient;

        public BrandService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "Brand");
        }
        public async Task<IList<BrandDto>> GetAll()
        {
            // An empty anonymous object is passed, so no arguments accompany the request.
            return (await _httpClient.GetList<object, BrandDto>(nameof(GetAll), new { })).List;
        }

        public async Task<IList<BrandDto>> Search(BrandsFilter filter)
        {
            return (await _httpClient.PostList<BrandsFilter, BrandDto>(nameof(Search), filter)).List;
        }

        public async Task<IList<PurchaseOrderHistoryListItemDto>> Search(BrandCustomerPoHistoryFilter filter)
        {
            // A literal is needed because nameof would give "Search" and send history queries to
            // the brand search action.
            return (await _httpClient.PostList<BrandCustomerPoHistoryFilter, PurchaseOrderHistoryListItemDto>("SearchBrandCustomerPoHistory", filter)).List;
        }

        public async Task<BrandDto> Save(BrandDto model)
        {
            return await _httpClient.Post<BrandDto, BrandDto>(nameof(Save), model);
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>(nameof(NameUnique), new {id, name});
        }

        public async Task<BrandDto> Get(long id)
        {
            return await _httpClient.Get<object, BrandDto>(nameof(Get), new { id });
        }

        public async Task<BrandSettingsDto> LoadSettings(long id)
        {
            return await _httpClient.Get<object, BrandSettingsDto>(nameof(LoadSettings), new { id });
        }

        public async Task<bool> SaveSettings(BrandSettingsDto dto)
        {
            return await _httpClient.Post<BrandSettingsDto, bool>(nameof(SaveSettings), dto);
        }

        public async Task<bool> AreInUse(IList<long> ids)
        {
            // One bool comes back for the whole id list, not one per id.
            return await _httpClient.Post<IdsModel, bool>(nameof(AreInUse), new IdsModel { Ids = ids });
        }

        public async Task<bool> DeleteByIds(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(DeleteByIds), new IdsModel { Ids = ids });
        }

        public async Task<IList<BrandDto>> Search(SearchFilterModel filter)
        {
            // The SearchFilterModel is turned into a NameFilter first, so this overload posts to
            // the same "Search" action as the BrandsFilter one but with a NameFilter body.
            return (await _httpClient.PostList<NameFilter, BrandDto>(nameof(Search), filter.GetNameFilter())).List;
        }

        public async Task<BrandDto> ByDescription(string description)
        {
            return await _httpClient.Get<object, BrandDto>(nameof(ByDescription), new { description });
        }
    }
}
