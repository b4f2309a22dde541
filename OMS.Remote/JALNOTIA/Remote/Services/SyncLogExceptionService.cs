using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services;
/// <summary>
/// Search client for sync exceptions; the action names follow the method names via nameof.
/// </summary>
public class SyncLogExceptionService : ISearchService<SyncLogExceptionDto, SyncLogExceptionFilter>
{
    private readonly HttpApiClient _httpClient;

    public SyncLogExceptionService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Sets the route root on the injected client, so this client instance must belong to this
        // service alone.
        _httpClient.SetRootSegments("SyncLogException");
    }

    public async Task<IList<SyncLogExceptionDto>> Search(SyncLogExceptionFilter filter) =>
        (await _httpClient.PostList<SyncLogExceptionFilter, SyncLogExceptionDto>(nameof(Search), filter)).List.ToList();
    /// <summary>
    /// Sends the whole list in one post; the server reply is returned as the boolean result.
    /// </summary>
    public async Task<bool> BulkUpdate(IList<SyncLogExceptionDto> dtos) =>
            await _httpClient.Post<IList<SyncLogExceptionDto>, bool>(nameof(BulkUpdate), dtos);

    /// <summary>
    /// The exceptions logged for one reference number, sent as the "refNumber" query parameter.
    /// </summary>
    public async Task<IList<SyncLogExceptionDto>> GetLogExceptionsByRefNumber(long refNumber) =>
        (await _httpClient.GetList<object, SyncLogExceptionDto>(nameof(GetLogExceptionsByRefNumber), new { refNumber })).List.ToList();

    /// <summary>
    /// Sends the changed exceptions in one post so the server stores their new statuses.
    /// </summary>
    public async Task<bool> UpdateLogExceptionsStatuses(IList<SyncLogExceptionDto> dtos) =>
            await _httpClient.Post<IList<SyncLogExceptionDto>, bool>(nameof(UpdateLogExceptionsStatuses), dtos);

}
