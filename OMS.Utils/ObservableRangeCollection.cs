#region Using Directives

using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

#endregion

namespace OMS.Utils;

/// <summary>
/// Provides a collection that supports data binding and additionally supports
/// <c>AddRange()</c>, <c>RemoveRange()</c>
/// and <c>Replace()</c> methods, plus every collection modification
/// raises only a single <see cref="INotifyCollectionChanged.CollectionChanged" />
/// event.
/// </summary>
/// <typeparam name="T"><see cref="Type" /> of items in the collection.</typeparam>
/// <remarks>
/// <para>
/// Since ObservableCollection raises dedicated CollectionChanged event for every item added/removed into/from the
/// collection, it has a negative impact on UI performance when adding
/// large amounts of data to data-bound ObservableCollection.This class is intended
/// to serve as a faster alternative to ObservableCollection in situations, when
/// large numbers of items have to be added/removed with a single notification
/// (<see cref="INotifyCollectionChanged.CollectionChanged" />). Use with data-binding controls
/// such as <see cref="ItemsControl" />.
/// </para>
/// <para>
/// Also original
/// ObservableCollection doesn't allow any change in its content from a thread
/// other than UI thread which restricts fetching collection items in background
/// threads and then adding them at once. ObservableRangeCollection DOES allow such approach
/// (granted, bound DataGrid might get confused).
/// </para>
/// </remarks>
public class ObservableRangeCollection<T> : ObservableCollection<T>
{
    /// <summary>
    /// When true, every handler that is not a collection view gets a Reset instead of the detailed
    /// arguments.
    /// </summary>
    public virtual bool AlwaysNotifyAsReset { get; set; } = true;

    /// <summary>
    /// This guards only i &gt;= Count. A negative index still reaches the base indexer and throws.
    /// </summary>
    public bool NoExceptionOnIndexAccess { get; set; }

    /// <summary>
    /// This hides the base indexer rather than overriding it. The guard applies only when called
    /// through this type, not through IList&lt;T&gt; or Collection&lt;T&gt;.
    /// </summary>
    public new T this[int i]
    {
        get
        {
            if (NoExceptionOnIndexAccess && Count <= i)
            {
                // Gives default(T): null for reference types, 0 for numbers.
                return default;
            }

            return base[i];
        }

        set
        {
            if (NoExceptionOnIndexAccess && Count <= i)
            {
                // Writes past the end are dropped silently.
                return;
            }

            base[i] = value;
        }
    }

    /// <summary>
    /// Handlers added here live in this class's own field, so base.OnCollectionChanged never
    /// reaches them. OnCollectionChanged below invokes them itself.
    /// </summary>
    public override event NotifyCollectionChangedEventHandler CollectionChanged;

    #region Public constructors

    /// <see cref="ObservableCollection{T}.ObservableCollection()" />
    public ObservableRangeCollection()
    {
    }

    /// <see cref="ObservableCollection{T}.ObservableCollection(IEnumerable{T})" />
    public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
    {
    }

    /// <see cref="ObservableCollection{T}.ObservableCollection(List{T})" />
    public ObservableRangeCollection(List<T> list) : base(list)
    {
    }

    #endregion Public constructors

    #region Constants

    protected enum ProcessRangeAction
    {
        Add,
        Replace,
        Remove,
        Insert
    }

    #endregion Constants

    /// <summary>
    /// Sorting is done by Move calls, one per item, and each raises its own notice rather than a
    /// single one.
    /// </summary>
    public void Sort<TKey>(Func<T, TKey> keySelector)
    {
        InternalSort(Items.OrderBy(keySelector));
    }

    public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
    {
        InternalSort(Items.OrderBy(keySelector, comparer));
    }

    private void InternalSort(IEnumerable<T> sortedItems)
    {
        // The order is materialized first because OrderBy reads Items lazily, and Items changes
        // while moving.
        var sortedItemsList = sortedItems.Cast<T>().ToList();

        foreach (var item in sortedItemsList)
        {
            // Example: [c,a,b] sorts to [a,b,c]. a moves 1→0, giving [a,c,b]. b moves 2→1, giving
            // [a,b,c]. c is already at 2.
            Move(IndexOf(item), sortedItemsList.IndexOf(item));
        }
    }

    /// <summary>
    /// Raises <see cref="ObservableCollection{T}.CollectionChanged" /> event to any listeners.
    /// Bound collection views are refreshed; other handlers receive either the original
    /// event or a reset notification, depending on <see cref="AlwaysNotifyAsReset" />.
    /// </summary>
    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        // This keeps the base's own work, but it reaches none of this class's handlers (see the
        // event above).
        base.OnCollectionChanged(e);
        if (CollectionChanged != null)
        {
            foreach (var @delegate in CollectionChanged.GetInvocationList())
            {
                if (@delegate is NotifyCollectionChangedEventHandler nc)
                {
                    // A collection view is refreshed instead of invoked, so it rebuilds from the
                    // collection. WPF views reject change arguments that carry more than one item.
                    if (nc.Target is ICollectionView)
                    {
                        (nc.Target as ICollectionView)?.Refresh();
                    }
                    else if (!AlwaysNotifyAsReset)
                    {
                        nc.Invoke(this, e);
                    }
                    else
                    {
                        // Reset carries no items, so listeners must re-read the whole collection.
                        nc.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Performs the work of actually processing the range actions.
    /// </summary>
    /// <param name="collection">
    /// <see cref="IEnumerable{T}" /> to process.
    /// </param>
    /// <param name="action">
    /// <see cref="ProcessRangeAction" /> to perform.
    /// </param>
    /// <param name="index"></param>
    protected virtual void ProcessRange(IEnumerable collection, ProcessRangeAction action,
        int index = 0)
    {
        if (collection == null)
        {
            throw new ArgumentNullException("collection");
        }

        // NOTE: Need to do this in case we are being passed in a lazy
        // IEnumerable. If we are iterating over it for the Action and
        // Notification portion, then we risk it being different or
        // possibly being lazy the second time around.
        var items = collection as T[] ?? collection.Cast<T>().ToArray();

        // On empty input, Add, Remove and Insert return without a notice. Replace still empties
        // the collection and raises Reset.
        if (!items.Any())
        {
            // If we are doing a replace for no items - we should still clear
            // and notify.
            if (action == ProcessRangeAction.Replace)
            {
                this.Items.Clear();
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }

            return;
        }

        // Throws if a handler changes the collection during a notice. Empty input returns before
        // this check.
        this.CheckReentrancy();

        IList<T> oldItems = null;

        if (action == ProcessRangeAction.Replace)
        {
            // Need to get the old items like this for the add event below.
            oldItems = this.Items.ToList();

            // If we are replacing them all, then clear out the contents.
            this.Items.Clear();
        }

        switch (action)
        {
            case ProcessRangeAction.Insert:
                // Inserting in reverse at one index keeps the input order: [x,y] at 1 into [a,b]
                // gives [a,y,b], then [a,x,y,b].
                for (var i = items.Length - 1; i >= 0; --i)
                {
                    this.Items.Insert(index, items[i]);
                }

                break;


            default:
                // Items is the inner list, so these calls raise no per-item notice. The single
                // notice follows below.
                foreach (var item in items)
                {
                    switch (action)
                    {
                        case ProcessRangeAction.Remove:
                            // If we are doing a remove, then remove one.
                            this.Items.Remove(item);
                            break;
                        default:
                            // If we are doing an add or replace, then add one.
                            this.Items.Add(item);
                            break;
                    }
                }

                break;
        }

        this.OnPropertyChanged(new PropertyChangedEventArgs("Count"));
        this.OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

        // With AlwaysNotifyAsReset on (the default), non-view handlers get each of these as Reset
        // anyway.
        switch (action)
        {
            case ProcessRangeAction.Add:
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, (IList)items));
                break;
            case ProcessRangeAction.Remove:
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Remove, (IList)items));
                break;
            case ProcessRangeAction.Replace:
                // The collection was empty before, so nothing is reported as replaced.
                if (oldItems != null && oldItems.Count == 0)
                {
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Add, (IList)items));
                }
                else
                {
                    this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, (IList)items, (IList)oldItems));
                }

                break;

            // Reported as Add, with no starting index.
            case ProcessRangeAction.Insert:
                this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Add, (IList)items));
                break;
        }
    }

    #region Public Methods

    /// <summary>
    /// Adds the elements of the specified collection to the end of the
    /// <see cref="ObservableRangeCollection{T}" />.
    /// </summary>
    /// <param name="collection">
    /// The collection whose elements
    /// should be added to the end of the <see cref="ObservableRangeCollection{T}" />.
    /// The collection itself cannot be null, but it can contain
    /// elements that are null, if type <typeparamref name="T" />
    /// is a reference type.
    /// </param>
    /// <exception cref="ArgumentNullException"><paramref name="collection" /> is null.</exception>
    public void AddRange(IEnumerable collection)
    {
        this.ProcessRange(collection, ProcessRangeAction.Add);
    }

    /// <summary>
    /// Clears the current collection and replaces it with the
    /// specified collection.
    /// </summary>
    /// <param name="collection">
    /// The collection whose elements should replace
    /// those currently in the collection.
    /// </param>
    public void ReplaceRange(IEnumerable collection)
    {
        ProcessRange(collection, ProcessRangeAction.Replace);
    }

    /// <summary>
    /// Removes the first occurence of each item in the specified collection from
    /// the current <see cref="ObservableRangeCollection{T}" />.
    /// </summary>
    /// <param name="collection">The items to remove from the <see cref="ObservableRangeCollection{T}" />.</param>
    public void RemoveRange(IEnumerable collection)
    {
        ProcessRange(collection, ProcessRangeAction.Remove);
    }

    /// <summary>
    /// Insert the item at the specified position
    /// </summary>
    /// <param name="collection"></param>
    /// <param name="index"></param>
    public void InsertRange(IEnumerable collection, int index)
    {
        // Index may run from 0 to Count, and the items end up in their given order starting there.
        ProcessRange(collection, ProcessRangeAction.Insert, index);
    }

    /// <summary>
    /// The number of items (Count).
    /// </summary>
    public int ItemsCount => Count;

    /// <summary>
    /// Adds the items to the end of the collection.
    /// </summary>
    public void AddItems(IEnumerable<T> items)
    {
        AddRange(items.ToList());
    }

    /// <summary>
    /// Adds the items to the end of the collection unless an item already in it matches the
    /// predicate.
    /// </summary>
    public void AddItems(Func<T, bool> exists, IEnumerable<T> items)
    {
        if (this.Any(exists))
        {
            return;
        }

        AddItems(items);
    }

    /// <summary>
    /// Removes every item that matches the predicate.
    /// </summary>
    public void Remove(Func<T, bool> match)
    {
        RemoveRange(this.Where(match).ToList());
    }

    #endregion Public Methods
}
