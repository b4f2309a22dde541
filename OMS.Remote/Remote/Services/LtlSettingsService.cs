/*
 * Loads and saves the LTL settings and reads their action log, under the "LtlSettings" root
 * segment. Log entries are mapped from ActionLogDto to ActionLogModel with
 * RecentTransactionMapper.MapLog.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LtlSettings;
using OMS.Remote.Mappers;

namespace OMS.Remote.Services;

public class LtlSettingsService
{
    private readonly HttpApiClient _httpClient;
    private readonly RecentTransactionMapper _recentTransactionMapper;

    public LtlSettingsService(HttpApiClient httpClient, RecentTransactionMapper recentTransactionMapper)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("LtlSettings");
        _recentTransactionMapper = recentTransactionMapper;
    }

    public async Task<EditLtlSettingsDto> Load()
    {
        // Uses the Get overload that takes no query object, since Load needs no arguments.
        return await _httpClient.Get<EditLtlSettingsDto>("Load");
    }

    public async Task<bool> Save(LtlSettingsDto dto)
    {
        return await _httpClient.Post<LtlSettingsDto, bool>("Save", dto);
    }
    
    public async Task<IList<ActionLogModel>> LoadLtlSettingsLogs(long id)
    {
        var res = await _httpClient.GetList<object, ActionLogDto>("LoadLtlSettingsLogs", new {id});
        // Each ActionLogDto in the response is mapped with MapLog, and the results go into a new
        // list.
        return res.List.ToList().Select(_recentTransactionMapper.MapLog).ToList();
    }
}
