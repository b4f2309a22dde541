/*
 * Asynchronous contract that loads and saves syncer settings and fetches action logs by id.
 */
using OMS.Domain.Models.ActionLog;
using OMS.Models.Shared;

namespace OMS.Utils;

public interface ISyncerSettingsService
{
    Task<SyncerSettingsDto> Load();
    Task<bool> Save(SyncerSettingsDto settings);
    Task<IList<ActionLogModel>> GetLogs(long id);
}
