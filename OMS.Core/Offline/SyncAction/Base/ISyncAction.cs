/*
 * Declares one syncable offline entity: cancellable sync since an optional last date, plus
 * database clearing.
 */
using OMS.Client.Data.Enums;

namespace OMS.Core.Offline.SyncAction.Base;

public interface ISyncAction
{
	event EventHandler<SyncActionStatusModel> UpdateSyncStatus;

	OfflineSyncEntities OfflineEntity { get; }

	Task<bool> Sync(DateTime? lastSyncDate, CancellationTokenSource cts);

	Task<bool> ClearDb();
}
