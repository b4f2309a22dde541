/*
 * Client-side gateway for quote requests. Each method wraps one call to a remote endpoint through
 * the injected HttpApiClient and returns the decoded result. The constructor sets the client's
 * root segment before any request is sent. Search and GetCloseRequestData unwrap a list envelope.
 * LoadCounter passes a cancellation token taken from the filter. CreateBill turns the returned
 * bill DTO into a domain model with the injected mapper.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.QuoteRequest;
using OMS.Models.Shared.QuoteRequest.List;
using OMS.Remote.Mappers;

namespace OMS.Remote.Services.QuoteRequest;

public class QuoteRequestService : ISearchService<QuoteRequestListItemDto, QuoteRequestFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly BillMapper _billMapper;

    public QuoteRequestService(HttpApiClient httpClient, BillMapper billMapper)
    {
        _httpClient = httpClient;
        // This changes the injected client instance itself, so every later call from this service
        // goes out under the QuoteRequest root.
        _httpClient.SetRootSegments("QuoteRequest");
        _billMapper = billMapper;
    }

    public async Task<QuoteRequestDto> Get(long id)
    {
        return await _httpClient.Get<object, QuoteRequestDto>("Get", new { id });
    }

    public async Task<bool> Save(QuoteRequestDto model)
    {
        return await _httpClient.Post<QuoteRequestDto, bool>("Save", model);
    }

    public async Task<string> Delete(long id)
    {
        return await _httpClient.Get<object, string>("Delete", new { id });
    }

    public async Task<IList<QuoteRequestListItemDto>> Search(QuoteRequestFilter filter)
    {
        // PostList returns an envelope; only its List is kept, copied into a new list.
        return (await _httpClient.PostList<QuoteRequestFilter, QuoteRequestListItemDto>("Search", filter)).List.ToList();
    }

    public async Task<QuoteRequestCountersDto> LoadCounter(QuoteRequestFilter filter)
    {
        // When the filter has no counter cancellation source, the null-conditional yields null and
        // default is passed instead, which is a token that can never be cancelled.
        return await _httpClient.Post<QuoteRequestFilter, QuoteRequestCountersDto>("LoadCounter", filter, false, filter.GetCounterCancellationToken()?.Token ?? default);
    }

    public async Task<OMS.Domain.Models.Bill.BillModel?> CreateBill(IList<long> ids)
    {
        var dto = await _httpClient.Post<IdsModel, OMS.Models.Shared.Bill.BillDto>("CreateBill", new IdsModel
        {
            Ids = ids
        });

        // The server returns a shared BillDto; the mapper turns it into the domain BillModel that
        // callers receive.
        return _billMapper.Map(dto);
    }

    public async Task<IList<CloseQuoteRequestModel>> GetCloseRequestData(IList<long> ids)
    {
        return (await _httpClient.PostList<IdsModel, CloseQuoteRequestModel>("GetCloseRequestData", new IdsModel
        {
            Ids = ids
        })).List.ToList();
    }

    public async Task<bool> CloseRequests(IList<CloseQuoteRequestModel> models)
    {
        return await _httpClient.Post<IList<CloseQuoteRequestModel>, bool>("CloseRequests", models);
    }

    public async Task<bool> SaveDraftCloseRequests(IList<CloseQuoteRequestModel> models)
    {
        return await _httpClient.Post<IList<CloseQuoteRequestModel>, bool>("SaveDraftCloseRequests", models);
    }

    /// <summary>
    /// Moves the request to complete status with the given total and returns the request as it
    /// stands after that.
    /// </summary>
    public async Task<QuoteRequestDto> SetCompleteStatus(long id, decimal? total)
    {
        return await _httpClient.Post<object, QuoteRequestDto>("SetCompleteStatus", new { id, total });
    }
}
