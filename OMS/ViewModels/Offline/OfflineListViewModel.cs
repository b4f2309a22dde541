/*
 * Drives the offline screen: it switches the app between online and offline through
 * IOfflineManager, runs and stops synchronization through IOfflineSyncManager, and lets the user
 * delete offline data or drop the offline database. The Sync, Delete All and Drop Database actions
 * are gated by a local _isSyncRunning flag. Sync sets that flag for the whole awaited run and
 * clears it in a finally block. Progress comes in through the UpdateSyncStatus event, which
 * AttachEvents subscribes to and DestroyInternal unsubscribes from before it disposes the sync
 * manager. Each time that event is raised, the handler appends status rows to SyncItems.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Client.Data.Core.Init;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Offline;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using OMS.Core.Offline;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Core.Base.Offline;

namespace OMS.ViewModels.Offline;
using Dictionary = OMS.Resources.Dictionary;

public class OfflineListViewModel : ListViewModel<NameDto, BaseFilter, NameDto>
{
    private readonly IOfflineSyncManager _offlineSyncManager;
    private readonly IOfflineManager _offlineManager;
    private readonly MessageDialog _messageDialog;
    private readonly IConnectionSettingsProvider _connectionSettingsProvider;

    /// <summary>
    /// Null until the first Sync creates it; the status handler appends to it, so it expects Sync
    /// to have run first.
    /// </summary>
    private ObservableRangeCollection<SyncActionStatusModel> _syncItems;
    private bool _isOffline;
    /// <summary>
    /// True only while Sync awaits the manager; the Can* predicates and DropDatabase read it to
    /// block conflicting actions.
    /// </summary>
    private bool _isSyncRunning;

    public OfflineListViewModel(
        ViewParams viewParams,
        OfflineService service,
        NavigationManager navigationManager,
        Messenger messenger,
        IOfflineSyncManager offlineSyncManager,
        IOfflineManager offlineManager,
        MessageDialog messageDialog,
        IConnectionSettingsProvider connectionSettingsProvider)
        : base(viewParams, service, navigationManager, messenger)
    {
        _offlineSyncManager = offlineSyncManager;
        _offlineManager = offlineManager;
        _messageDialog = messageDialog;
        _connectionSettingsProvider = connectionSettingsProvider;
        // Starts from the manager's current state; the toggles here set both.
        _isOffline = _offlineManager.IsOffline;
    }

    #region Commands

    public DelegateCommand OfflineCommand => GetCommand(() => OfflineCommand, Offline);

    public DelegateCommand OnlineCommand => GetCommand(() => OnlineCommand, Online);

    /// <summary>
    /// Enabled only when no sync is running and the field _isOffline is false.
    /// </summary>
    public SimpleAsyncDelegateCommand SyncCommand => GetAsyncCommand(() => SyncCommand, Sync, CanSync);

    public DelegateCommand StopSyncCommand => GetCommand(() => StopSyncCommand, StopSync, CanStopSync);

    public SimpleAsyncDelegateCommand DeleteAllCommand => GetAsyncCommand(() => DeleteAllCommand, DeleteAll, CanDeleteAll);

    #endregion

    #region Public Properties

    public ObservableRangeCollection<SyncActionStatusModel> SyncItems
    {
        get => _syncItems;
        private set
        {
            _syncItems = value;
            RaisePropertyChanged(() => SyncItems);
        }
    }

    public bool IsOffline
    {
        get => _isOffline;
        private set
        {
            _isOffline = value;
            RaisePropertyChanged(() => IsOffline);
        }
    }
    public DelegateCommand DropDatabaseCommand => GetCommand(() => DropDatabaseCommand, DropDatabase, CanDropDatabase);

    #endregion

    #region Overrides

    protected override void AttachEvents()
    {
        base.AttachEvents();

        _offlineSyncManager.UpdateSyncStatus += OfflineSyncManagerOnUpdateSyncStatus;
    }

    protected override IEnumerable<NameDto> MapSearchResultToItems(IEnumerable<NameDto> items) => items;

    /// <summary>
    /// The handler is detached first so the disposed manager holds no delegate back to this view
    /// model; the manager is disposed here as if this view model owns it.
    /// </summary>
    protected override void DestroyInternal()
    {
        _offlineSyncManager.UpdateSyncStatus -= OfflineSyncManagerOnUpdateSyncStatus;

        _offlineSyncManager.Dispose();

        base.DestroyInternal();
    }

    #endregion

    #region Commands Methods

    /// <summary>
    /// A No answer leaves both offline flags unchanged. Otherwise the local property and the shared
    /// manager are both set before the online windows are closed.
    /// </summary>
    private void Offline()
    {
        if (_messageDialog.Show(Dictionary._mAreYouSureWantGoToOffline, MessageBoxButton.YesNo) == MessageBoxResult.No)
            return;

        IsOffline = true;
        _offlineManager.IsOffline = true;

        NavigationManager.CloseOnlineWindows();
    }

    /// <summary>
    /// Going back online asks for no confirmation.
    /// </summary>
    private void Online()
    {
        IsOffline = false;
        _offlineManager.IsOffline = false;
    }

    private async Task Sync()
    {
        // A fresh collection per run drops the rows from the previous sync before new statuses
        // arrive.
        SyncItems = new ObservableRangeCollection<SyncActionStatusModel>();
        _isSyncRunning = true;
        try
        {
            await _offlineSyncManager.Sync();
        }
        finally
        {
            // The flag is cleared in finally, so a failing sync still re-enables the commands, and
            // RaiseCanExecuteChanged makes the bound buttons re-query CanSync, CanStopSync and the
            // others.
            _isSyncRunning = false;
            RaiseCanExecuteChanged();
        }
    }

    private bool CanSync() => !_isSyncRunning && !_isOffline;

    private void StopSync()
    {
        // Only asks the manager to stop; _isSyncRunning stays true until the awaited Sync call
        // returns and its finally block runs.
        _offlineSyncManager.StopSync();
    }

    private bool CanStopSync() => _isSyncRunning;

    private async Task DeleteAll()
    {
        // The info message appears only when the manager reports true; a false result shows
        // nothing.
        if (await _offlineSyncManager.DeleteAll())
        {
            _messageDialog.Show(Dictionary._allOfflineDataDeleted, MessageType.Info);
        }
    }

    private bool CanDeleteAll() => !_isSyncRunning;

    private void DropDatabase()
    {
        // Refuses with a warning while a sync is running, in addition to CanDropDatabase disabling
        // the command.
        if (_isSyncRunning)
        {
            _messageDialog.Show(Dictionary._mPleaseStopSyncToOfflineBefore, MessageType.Warning);
            return;
        }

        if (_messageDialog.Show(Dictionary._mAreYouSureWantDeleteOfflineDatabase, MessageBoxButton.YesNo) == MessageBoxResult.No)
            return;

        // The provider's boolean result picks the message: true shows the deleted notice, false
        // shows a generic error.
        if (_connectionSettingsProvider.DropDatabase())
        {
            _messageDialog.Show(Dictionary._offlineDatabaseDeleted, MessageType.Warning);
        }
        else
        {
            _messageDialog.Show(Dictionary.m_SomethingWentWrongTryAgain, MessageType.Error);
        }


    }

    private bool CanDropDatabase()
    {
        return !_isSyncRunning;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Each raise takes the manager's current SyncStatuses, resets Count to 0 and Completed to
    /// false on every entry, then appends the whole list. Repeated raises therefore add the rows
    /// again until the next Sync replaces the collection.
    /// </summary>
    private void OfflineSyncManagerOnUpdateSyncStatus(object sender, System.EventArgs e)
    {
        var syncStatuses = _offlineSyncManager.SyncStatuses;

        foreach (var item in syncStatuses)
        {
            item.Count = 0;
            item.Completed = false;
        }

        SyncItems.AddRange(syncStatuses);
    }

    #endregion
}
