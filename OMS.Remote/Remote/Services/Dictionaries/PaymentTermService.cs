/*
 * Client-side wrapper over the server's payment-term dictionary endpoints, where each method makes
 * one HTTP call through the injected HttpApiClient and returns the result. The constructor sets
 * the root segments before any call, so each action name below is relative to them. Search takes a
 * SearchFilterModel but sends only the NameFilter derived from it.
 */
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.PaymentTerm;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class PaymentTermService : ISearchService<PaymentTermDto, SearchFilterModel>
{
    private readonly HttpApiClient _httpClient;

    public PaymentTermService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "PaymentTerm");
    }

    public async Task<IList<PaymentTermDto>> Search(SearchFilterModel filter)
    {
        // Only the name-based part of the filter reaches the server. List results come back
        // wrapped, and their List property is returned.
        var terms = await _httpClient.PostList<NameFilter, PaymentTermDto>("Search", filter.GetNameFilter());
        return terms.List;
    }

    public async Task<PaymentTermDto> Save(PaymentTermDto model)
    {
        return await _httpClient.Post<PaymentTermDto, PaymentTermDto>("Save", model);
    }

    public async Task<IList<PaymentTermDto>> GetAll()
    {
        var terms = await _httpClient.GetList<object, PaymentTermDto>("GetAll", new { });
        return terms.List;
    }

    public async Task<PaymentTermDto> Get(long id)
    {
        return await _httpClient.Get<object, PaymentTermDto>("Get", new { id });
    }

    public async Task<PaymentTermDto> GetByVendorId(long id)
    {
        return await _httpClient.Get<object, PaymentTermDto>("GetByVendorId", new { id });
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> DeleteById(long id)
    {
        return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
    }
}
