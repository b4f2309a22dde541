/*
 * Searches brand purchase scheduling rows by posting the filter to SearchBrandPurchaseScheduling
 * under the Dictionaries/Brand root and returning the reply's list as is.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Crm.Brand.PurchaseSchedule;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Crm;

public class PurchaseScheduleService : ISearchService<PurchaseScheduleItemDto, PurchaseScheduleFilterModel>
{
    private readonly HttpApiClient _httpClient;

    public PurchaseScheduleService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Same root as CrmBrandService, so only the action name sets this service's requests
        // apart.
        _httpClient.SetRootSegments("Dictionaries", "Brand");
    }

    public async Task<IList<PurchaseScheduleItemDto>> Search(PurchaseScheduleFilterModel filter)
        => (await _httpClient.PostList<PurchaseScheduleFilterModel, PurchaseScheduleItemDto>("SearchBrandPurchaseScheduling", filter)).List;
}
