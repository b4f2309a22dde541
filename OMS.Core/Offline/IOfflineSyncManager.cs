/*
 * Declares offline sync control: status list, change event, sync, stop and delete-all calls.
 */
using OMS.Core.Offline.SyncAction.Base;

namespace OMS.Core.Offline;

public interface IOfflineSyncManager
{
	event EventHandler UpdateSyncStatus;

	IList<SyncActionStatusModel> SyncStatuses { get; }

	Task<bool> Sync();

	bool StopSync();

	Task<bool> DeleteAll();

	void Dispose();
}
