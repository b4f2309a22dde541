/*
 * Runs a fixed, ordered list of sync actions, one per offline entity type, and keeps a per-type
 * sync log whose last sync time is passed to that type's action on the next run. Sync builds a
 * fresh list of actions in one repository scope and rebuilds SyncStatuses from it. It then routes
 * each action's progress events into those statuses and runs the actions one after another.
 * StopSync cancels whichever action is running, which ends the loop before the next one. DeleteAll
 * builds the same list to clear every local table and then the sync log.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Remote.Services;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Core.Offline
{
    public class OfflineSyncManager : IOfflineSyncManager
    {
        #region Fields

        private readonly IDispatchInvoker _dispatchInvoker;
        /// <summary>
        /// Rebuilt by each Sync and DeleteAll call; holds the actions in the order they run.
        /// </summary>
        private IList<ISyncAction> _syncActions;
        private readonly IRepositoryFactory _repositoryFactory;
        /// <summary>
        /// True only while an action's step is in progress; StopSync refuses to cancel when it is
        /// false.
        /// </summary>
        private bool _isSyncing;
        /// <summary>
        /// Replaced with a new source before each action; StopSync cancels it, and the loop checks
        /// it before starting the next action.
        /// </summary>
        private CancellationTokenSource _activeTaskCancellationToken = null;

        #endregion
        #region Events

        public event EventHandler UpdateSyncStatus;

        #endregion
        #region Properties

        /// <summary>
        /// One entry per sync action, in the same order; each Sync replaces the list, while action
        /// progress only edits its entries in place.
        /// </summary>
        public IList<SyncActionStatusModel> SyncStatuses { get; private set; }

        #endregion
        #region Ctor

        public OfflineSyncManager(IDispatchInvoker dispatchInvoker, IRepositoryFactory repositoryFactory)
        {
            _dispatchInvoker = dispatchInvoker;
            _repositoryFactory = repositoryFactory;
        }

        #endregion
        #region Methods

        public async Task<bool> Sync()
        {
            // Clears a source left over from a previous run, so a stale cancellation cannot stop
            // this run before its first action.
            _activeTaskCancellationToken = null;
            var factoryResult = _repositoryFactory.CreateInstance<ITransactionProvider, ISyncLogRepository>();
            // Disposing the result when the run ends also releases the scope the actions were
            // created in.
            using (factoryResult)
            {
                var transactionProvider = factoryResult.Instance;
                var syncLogRepository = factoryResult.Instance2;

                InitSyncActions(factoryResult.Scope);
                InitStatuses();
                // Raised once, after SyncStatuses is replaced, so listeners can pick up the new
                // list; per-action progress does not raise it.
                OnUpdateSyncStatus();
                Subscribe();

                // Logs are loaded once up front; each entry supplies the last successful sync time
                // for its type.
                var allLogs = await syncLogRepository.GetAll();

                foreach (var syncAction in _syncActions)
                {
                    try
                    {
                        // This sees the source handed to the previous action, so a StopSync during
                        // action N stops the loop before action N+1 and Sync returns false.
                        if (_activeTaskCancellationToken?.IsCancellationRequested ?? false)
                        {
                            _activeTaskCancellationToken = null;
                            return false;
                        }
                        _isSyncing = true;

                        // A type with no log yet gives a null date, which is passed on to the
                        // action as is.
                        var logEntity = allLogs.FirstOrDefault(x => x.Type == syncAction.OfflineEntity);
                        _activeTaskCancellationToken = new CancellationTokenSource();
                        // A false result skips the log update, so the next run starts again from
                        // the same date.
                        if (!await syncAction.Sync(logEntity?.LastSyncDate, _activeTaskCancellationToken))
                        {
                            continue;
                        }

                        // The first successful run for a type creates its log entry; later runs
                        // overwrite the date on the existing one.
                        logEntity ??= new SyncLogEntity();
                        logEntity.Type = syncAction.OfflineEntity;
                        // Stored in UTC and taken after the action has finished.
                        logEntity.LastSyncDate = DateTime.UtcNow;
                        logEntity.Name = logEntity.Type.ToString();

                        // Only the log save runs inside this transaction; a failure here, or any
                        // exception from the action, goes to the catch.
                        transactionProvider.BeginTransaction();
                        await syncLogRepository.SaveInTransaction(logEntity);
                        await transactionProvider.CommitTransaction();
                    }
                    catch (Exception ex)
                    {
                        // Errors are handled per action: the transaction is rolled back and the
                        // loop moves on to the next type.
                        await transactionProvider.RollbackTransaction();
                    }
                    finally
                    {
                        _isSyncing = false;
                    }
                }

                // Reached whenever the loop completes, even if some actions returned false or
                // threw.
                return true;
            }
        }

        public bool StopSync()
        {
            // Returns false when no action is running, for example before the first action or
            // between two actions.
            if (_isSyncing is false || _activeTaskCancellationToken == null)
            {
                return false;
            }

            _activeTaskCancellationToken.Cancel();
            return true;
        }

        public async Task<bool> DeleteAll()
        {
            using var repositoryFactoryResult = _repositoryFactory.CreateInstance<ITransactionProvider, ISyncLogRepository>();
            InitSyncActions(repositoryFactoryResult.Scope);
            // Clears tables in the reverse of the sync order. The sync log is cleared last, so the
            // next Sync starts every type with a null date.
            for (var i = _syncActions.Count - 1; i >= 0; i--)
            {
                await _syncActions[i].ClearDb();
            }
            await repositoryFactoryResult.Instance2.DeleteAllData();
            return true;
        }

        /// <summary>
        /// Unsubscribes only from the actions in the most recently built list.
        /// </summary>
        public void Dispose()
        {
            if (_syncActions == null)
            {
                return;
            }

            foreach (var action in _syncActions)
            {
                action.UpdateSyncStatus -= Action_UpdateSyncStatus;
            }
        }

        protected void OnUpdateSyncStatus()
        {
            UpdateSyncStatus?.Invoke(this, EventArgs.Empty);
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// The order here is the run order in Sync and the reverse of the clearing order in
        /// DeleteAll.
        /// </summary>
        private void InitSyncActions(Scope scope)
        {
            _syncActions = new List<ISyncAction>();

            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<TaxCodeSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<TaxItemSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<WarehouseSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<SaleRepresentativeSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<SellingItemSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<CustomersSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<ItemBarcodeSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<CustomersPriceLevelSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<ChartOfAccountSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<UserSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<CompanySettingsSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<ModuleSettingsSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<MerchantSettingsSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<MerchantProviderSettingsSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<CashRegisterSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<GiftCardSyncAction>(scope));
            _syncActions.Add(_repositoryFactory.CreateSimpleInstance<SaleOrderSyncAction>(scope));
        }

        private void InitStatuses()
        {
            // Each display name comes from the action's entity type enum value.
            SyncStatuses = _syncActions.Select(x => new SyncActionStatusModel
            {
                Name = AttributeHelper.GetDisplayName(x.OfflineEntity),
                OfflineType = x.OfflineEntity
            }).ToList();
        }

        private void Subscribe()
        {
            foreach (var syncAction in _syncActions)
            {
                syncAction.UpdateSyncStatus += Action_UpdateSyncStatus;
            }
        }

        private void Action_UpdateSyncStatus(object sender, SyncActionStatusModel e)
        {
            // Applied through the dispatch invoker; updates for a type not found in SyncStatuses
            // are dropped.
            _dispatchInvoker.Invoke(() =>
            {
                var syncStatuse = SyncStatuses.FirstOrDefault(x => e.OfflineType == x.OfflineType);
                if (syncStatuse == null)
                {
                    return;
                }

                // Fields are copied onto the existing entry instead of replacing it, so references
                // already held to SyncStatuses items stay current.
                syncStatuse.Count = e.Count;
                syncStatuse.RowsCount = e.RowsCount;
                syncStatuse.Completed = e.Completed;
            });
        }

        #endregion
    }
}
