/*
 * Client for the syncer settings endpoints. The constructor points the injected HttpApiClient at
 * the "SyncerSettings" root. Load and Save read and write a SyncerSettingsDto. GetLogs fetches the
 * ActionLogDto records for an id and turns each one into an ActionLogModel through
 * RecentTransactionMapper.MapLog.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared;
using OMS.Remote.Mappers;
using OMS.Utils;

namespace OMS.Remote.Services
{
    public class SyncerSettingsService : ISyncerSettingsService
    {
        private readonly HttpApiClient _httpClient;
        private readonly RecentTransactionMapper _recentTransactionMapper;

        public SyncerSettingsService(HttpApiClient httpClient, RecentTransactionMapper recentTransactionMapper)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("SyncerSettings");
            _recentTransactionMapper = recentTransactionMapper;
        }

        public async Task<SyncerSettingsDto> Load() => await _httpClient.Get<SyncerSettingsDto>(nameof(Load));
        public async Task<bool> Save(SyncerSettingsDto settings) => await _httpClient.Post<SyncerSettingsDto, bool>(nameof(Save), settings);
        /// <summary>
        /// The logs keep the order of the server's list, and each record is mapped once.
        /// </summary>
        public async Task<IList<ActionLogModel>> GetLogs(long id) =>
            (await _httpClient.GetList<object, ActionLogDto>(nameof(GetLogs), new { id })).List
            .ToList().Select(_recentTransactionMapper.MapLog).ToList();
    }
}
