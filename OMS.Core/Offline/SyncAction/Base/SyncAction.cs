/*
 * Pulls records changed since a given date from a remote service page by page and upserts them
 * into the local store, reporting progress through an event. Sync calls the abstract steps in a
 * fixed order for each page: LoadRemoteModels, LoadSyncedEntities for that page's ids, Map for
 * each model, SaveSyncedEntities inside a transaction, then UpdateRelatedModels after the commit.
 * Subclasses supply those steps, the page size and the entity kind, and SyncActionStatusModel
 * carries the progress figures handed to listeners.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities.Base;
using OMS.Client.Data.Enums;
using OMS.Models.Shared.Base;

namespace OMS.Core.Offline.SyncAction.Base;

public abstract class SyncAction<TEntity, TModel>
    : ISyncAction where TEntity : IClientBaseEntity
    where TModel : BaseDto
{
    private readonly ITransactionProvider _transactionProvider;

    protected SyncAction(ITransactionProvider transactionProvider)
    {
        _transactionProvider = transactionProvider;
    }

    /// <summary>
    /// Page size, 100 by default. It is not read here; subclasses pass it as Take in their remote
    /// filters.
    /// </summary>
    protected virtual long Take => 100;

    /// <summary>
    /// Runs after each page is committed. The base does nothing and returns false, and Sync ignores
    /// the result.
    /// </summary>
    protected virtual Task<bool> UpdateRelatedModels(IList<TModel> models) => Task.FromResult(false);

    /// <summary>
    /// Returns false only when cancellation is seen before a page is fetched, so a page already
    /// being saved still finishes. Otherwise it loops until the server sends an empty page, even
    /// after a short one. With Take 100 and 250 rows it fetches 100, 100 and 50, then gets an empty
    /// page and reports Completed with Count 250.
    /// </summary>
    public async virtual Task<bool> Sync(DateTime? lastSyncDate, CancellationTokenSource cts)
    {
        var count = 0;
        var skip = 0;
        long rowsCount = 0;

        do
        {
            if (cts.IsCancellationRequested)
                return false;

            var models = await LoadRemoteModels(lastSyncDate, skip);
            // The total comes from the first model's RowsCount. An empty page keeps the previous
            // total, and a zero total falls back to the page's size.
            rowsCount = models.FirstOrDefault()?.RowsCount ?? rowsCount;
            if (models.Count > 0 && rowsCount == 0)
                rowsCount = models.Count;

            if (models.Count == 0)
            {
                OnUpdateSyncStatus(new SyncActionStatusModel
                {
                    Count = skip,
                    RowsCount = rowsCount,
                    OfflineType = OfflineEntity,
                    Completed = true
                });

                return true;
            }

            // Announces a page in progress, with Count 0, before it is stored.
            OnUpdateSyncStatus(new SyncActionStatusModel
            {
                Count = 0,
                RowsCount = rowsCount,
                OfflineType = OfflineEntity,
                Completed = false
            });

            // Models without an Id are left out of the lookup.
            var ids = models.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            var existingEntities = await LoadSyncedEntities(ids);
            var entities = new List<TEntity>();
            foreach (var model in models)
            {
                // Pairs each model with the loaded entity that has the same RemoteId, or with
                // null, by a linear search of the loaded list.
                var entity = Map(model, existingEntities.FirstOrDefault(x => x.RemoteId == model.Id));
                entities.Add(entity);
            }

            // Only the save runs between BeginTransaction and CommitTransaction.
            // UpdateRelatedModels comes after the commit.
            _transactionProvider.BeginTransaction();

            await SaveSyncedEntities(entities);

            await _transactionProvider.CommitTransaction(true);

            await UpdateRelatedModels(models);

            count = models.Count;
            // skip advances by the rows actually received, not by Take, so the next request starts
            // right after them.
            skip += models.Count;

            OnUpdateSyncStatus(new SyncActionStatusModel
            {
                Count = skip,
                RowsCount = rowsCount,
                OfflineType = OfflineEntity,
                Completed = false
            });
        } while (count > 0);

        OnUpdateSyncStatus(new SyncActionStatusModel
        {
            Count = skip,
            RowsCount = rowsCount,
            OfflineType = OfflineEntity,
            Completed = true
        });

        return true;
    }

    private SyncActionStatusModel _statusModel;

    public void SetStatusModel(SyncActionStatusModel model) => _statusModel = model;

    public event EventHandler<SyncActionStatusModel> UpdateSyncStatus;

    protected void OnUpdateSyncStatus(SyncActionStatusModel model)
    {
        UpdateSyncStatus?.Invoke(this, model);
    }

    #region methods for working with entities

    protected abstract Task<IList<TModel>> LoadRemoteModels(DateTime? lastSyncDate, long skip);
    protected abstract Task<IList<TEntity>> LoadSyncedEntities(IList<long> ids);

    protected abstract Task<IList<TEntity>> SaveSyncedEntities(IList<TEntity> entities);

    protected abstract TEntity Map(TModel model, TEntity existingEntity);

    #endregion

    public abstract OfflineSyncEntities OfflineEntity { get; }

    public abstract Task<bool> ClearDb();
}

/// <summary>
/// Progress snapshot for one sync action. Each setter raises PropertyChanged for its own property
/// even when the value is unchanged.
/// </summary>
public class SyncActionStatusModel : INotifyPropertyChanged
{
    private string _name;

    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Name));
        }
    }

    private OfflineSyncEntities _offlineType;

    public OfflineSyncEntities OfflineType
    {
        get => _offlineType;
        set
        {
            _offlineType = value;
            OnPropertyChanged(nameof(OfflineType));
        }
    }

    private long _count;

    public long Count
    {
        get => _count;
        set
        {
            _count = value;
            OnPropertyChanged(nameof(Count));
        }
    }

    private long _rowsCount;

    public long RowsCount
    {
        get => _rowsCount;
        set
        {
            _rowsCount = value;
            OnPropertyChanged(nameof(RowsCount));
        }
    }

    private bool _completed;

    public bool Completed
    {
        get => _completed;
        set
        {
            _completed = value;
            OnPropertyChanged(nameof(Completed));
        }
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
