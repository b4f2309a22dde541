/*
 * Client for brand data in CRM: every method calls an action under the Dictionaries/Brand root and
 * hands back the reply. Two searches fulfil ISearchService, and a third, taking SearchFilterModel,
 * is an extra overload that cuts its filter down to a name filter before sending. The rest load
 * one brand's overview and add or remove customer requests in batches.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Crm;
using OMS.Models.Shared.Crm.Brand;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.BrandCustomerRequest;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Crm;

public class CrmBrandService : ISearchService<CrmBrandDto, CrmFilter>, ISearchService<CrmBrandCustomerItemDto, CrmBrandCustomerFilter>
{
    private readonly HttpApiClient _httpClient;

    public CrmBrandService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // PurchaseScheduleService sets this same root, so both send to actions under
        // Dictionaries/Brand.
        _httpClient.SetRootSegments("Dictionaries", "Brand");
    }

    public async Task<IList<CrmBrandDto>> Search(CrmFilter filter)
        => (await _httpClient.PostList<CrmFilter, CrmBrandDto>("SearchCrmBrands", filter)).List;

    /// <summary>
    /// Not one of the ISearchService contracts; only the name filter from GetNameFilter reaches the
    /// plain Search action, and BrandDto rows come back.
    /// </summary>
    public async Task<IList<BrandDto>> Search(SearchFilterModel filter)
        => (await _httpClient.PostList<NameFilter, BrandDto>("Search", filter.GetNameFilter())).List;

    public async Task<IList<CrmBrandCustomerItemDto>> Search(CrmBrandCustomerFilter filter)
        => (await _httpClient.PostList<CrmBrandCustomerFilter, CrmBrandCustomerItemDto>("SearchCrmCustomers", filter)).List;

    /// <summary>
    /// Uses GET with an anonymous object whose single property, brandId, carries the id, unlike the
    /// POST bodies used elsewhere.
    /// </summary>
    public async Task<CrmBrandOverviewInfoDto> GetCrmOverviewInfo(long brandId)
        => await _httpClient.Get<object, CrmBrandOverviewInfoDto>("GetCrmOverviewInfo", new { brandId });

    /// <summary>
    /// Takes a whole list, so many requests are created in one round trip;
    /// DeleteBrandCustomerRequests below takes the same list type.
    /// </summary>
    public async Task<bool> CreateBrandCustomerRequests(IList<BrandCustomerRequestModel> models)
        => await _httpClient.Post<IList<BrandCustomerRequestModel>, bool>("CreateBrandCustomerRequests", models);

    public async Task<bool> DeleteBrandCustomerRequests(IList<BrandCustomerRequestModel> models)
        => await _httpClient.Post<IList<BrandCustomerRequestModel>, bool>("DeleteBrandCustomerRequests", models);
}
