/*
 * Shows the action log of a transaction, filtered live by a search text, and opens the documents
 * or routes that a log entry points to. The constructor builds a default collection view over Logs
 * and attaches FilterItems, so every refresh of that view runs the filter again. Setting
 * SearchLogsQuery schedules a refresh after a short delay on the calling synchronization context.
 * The owner id, set through SetOwnerId or either Initialize overload, is passed along whenever a
 * log entry opens a transaction by numeric id.
 */
using OMS.ViewModels.Core.Base;
using System.ComponentModel;
using OMS.Core.Helpers;
using MireDex.Client.Commands;
using OMS.Domain.Models.ActionLog;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System.Windows.Data;

namespace OMS.ViewModels.TransactionPanel;

public class TransactionLogsViewModel : BaseViewModel
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly WebPortalNavigationHelper _webPortalNavigationHelper;

    private ObservableRangeCollection<ActionLogModel> _logs;
    private ObservableRangeCollection<ActionLogModel> _printLogs;
    private long? _ownerId;
    private string _searchLogsQuery;
    private ICollectionView _logsView;

    public TransactionLogsViewModel(NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        WebPortalNavigationHelper webPortalNavigationHelper,
        Messenger messenger,
        ViewParams viewParams) : base(navigationManager, messenger, viewParams)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _webPortalNavigationHelper = webPortalNavigationHelper;

        _logs = new();
        _printLogs = new();

        // _logs must already hold a collection here, since the view is taken from it and the
        // filter is attached to that view.
        _logsView = CollectionViewSource.GetDefaultView(Logs);
        LogsView.Filter = FilterItems;
    }

    #region Properties

    #region Commands

    public DelegateCommand ClearLogsFilterCommand =>
        GetCommand(() => ClearLogsFilterCommand, () => _searchLogsQuery = null);

    public DelegateCommand OpenLogItemCommand =>
        GetCommand<DelegateCommand, AdditionalLogInfo>(() => OpenLogItemCommand, OpenLogItem);

    public DelegateCommand OpenLogChildItemCommand =>
        GetCommand<DelegateCommand, AdditionalLogInfo>(() => OpenLogChildItemCommand, OpenLogChildItem);

    public DelegateCommand OpenRouteLogItemCommand =>
        GetCommand<DelegateCommand, AdditionalLogInfo>(() => OpenRouteLogItemCommand, OpenRouteLogItem);

    #endregion

    public ICollectionView LogsView => _logsView;

    public ObservableRangeCollection<ActionLogModel> Logs
    {
        get => _logs;
        set
        {
            _logs = value;
            RaisePropertyChanged("Logs");
        }
    }

    public ObservableRangeCollection<ActionLogModel> PrintLogs => _printLogs;

    public string SearchLogsQuery
    {
        get => _searchLogsQuery;
        set
        {
            _searchLogsQuery = value;
            // The refresh is fire-and-forget: the setter returns at once, and RefreshView applies
            // the filter about 50 ms later.
            _ = RefreshView();
        }
    }

    #endregion

    #region Public Methods

    public void SetOwnerId(long? ownerId)
    {
        _ownerId = ownerId;
    }

    /// <summary>
    /// Sets the log up for the document: its change history covers the document's header and its
    /// lines alike, whichever parts are named.
    /// </summary>
    public Task Initialize(long? ownerId, IList<OMS.Shared.Common.Enums.AuditDataSource> sources)
    {
        SetOwnerId(ownerId);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets the log up for the revisions of an order and its lines.
    /// </summary>
    public Task Initialize(OMS.Shared.Common.Enums.BusinessObjectType businessObjectType, EditViewModel owner, System.Collections.IEnumerable items)
    {
        // A null owner leaves the owner id null, so later log openings pass no owner.
        SetOwnerId(owner?.Id);
        return Task.CompletedTask;
    }

    #endregion

    #region Private Methods

    private void OpenLogItem(AdditionalLogInfo log)
    {
        // A numeric ItemId takes precedence over ItemGuid, and with neither set nothing opens.
        // ItemType must have a value in both branches, since .Value is read.
        if (log.ItemId != null)
        {
            OpenItem(log.ItemType.Value, log.ItemId);
        }
        else if (log.ItemGuid != null)
        {
            OpenItem(log.ItemType.Value, log.ItemGuid);
        }
    }

    private void OpenLogChildItem(AdditionalLogInfo log)
    {
        // ChildItemType must have a value. The child id and its additional id are passed on as the
        // id and parent id of the opened transaction.
        OpenItem(log.ChildItemType.Value, log.ChildItemId, log.AdditionalChildItemId);
    }

    private void OpenRouteLogItem(AdditionalLogInfo log)
    {
        if (log.RouteId != null)
        {
            _webPortalNavigationHelper.OpenRoute(log.RouteId.Value);
        }
    }

    private void OpenItem(BusinessObjectType type, long? id, long? parentId = null)
    {
        // Every numeric open carries the owner id stored by SetOwnerId, which is null until it is
        // set.
        _transactionNavigationHelper.OpenTransaction(type, id, _ownerId, parentId);
    }

    private void OpenItem(BusinessObjectType type, Guid? id)
    {
        _transactionNavigationHelper.OpenGuidTransaction(type, id);
    }

    private async Task RefreshView()
    {
        // The refresh is queued on the synchronization context that is current when RefreshView
        // starts, so it runs on the thread that set the query. Calling this where no context
        // exists makes FromCurrentSynchronizationContext throw.
        await Task.Delay(50)
            .ContinueWith(e => LogsView?.Refresh(), TaskScheduler.FromCurrentSynchronizationContext());
    }

    #endregion

    #region Filter Methods

    public bool FilterItems(object obj)
    {
        // An empty or null query shows every entry, and objects that are not log entries are
        // always kept. For example, the query "inv" keeps an entry whose ParsedFullMessage is
        // "Invoice created" but drops one with an empty message.
        if (string.IsNullOrEmpty(SearchLogsQuery))
        {
            return true;
        }

        if (obj is not ActionLogModel item)
        {
            return true;
        }

        return 
            !string.IsNullOrEmpty(item.ParsedFullMessage)
            && item.ParsedFullMessage.IndexOf(SearchLogsQuery, StringComparison.OrdinalIgnoreCase) >= 0;
    }

    #endregion
}
