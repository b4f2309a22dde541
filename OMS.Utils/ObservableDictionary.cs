/*
 * Wraps a plain Dictionary so that bindings learn of changes. Reads pass straight through to it.
 * Each method that changes it raises CollectionChanged and then PropertyChanged for Count and for
 * the indexer. Add and Remove report the exact pair, while the indexer setter and Clear report a
 * Reset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace OMS.Utils;

/// <summary>
/// A dictionary that tells its bindings when pairs are added, removed or cleared.
/// </summary>
public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
{
    private readonly Dictionary<TKey, TValue> _items = new();

    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public event PropertyChangedEventHandler PropertyChanged;

    public TValue this[TKey key]
    {
        get => _items[key];
        set
        {
            // Reset is raised both when the key is new and when an existing value is replaced, so
            // bound views reload the whole collection instead of tracking one item.
            _items[key] = value;
            OnChanged(NotifyCollectionChangedAction.Reset);
        }
    }

    public ICollection<TKey> Keys => _items.Keys;

    public ICollection<TValue> Values => _items.Values;

    public int Count => _items.Count;

    public bool IsReadOnly => false;

    public void Add(TKey key, TValue value)
    {
        // Dictionary.Add throws on a key that is already present before any event is raised, so a
        // failed add notifies nothing.
        _items.Add(key, value);
        OnChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
    }

    public void Add(KeyValuePair<TKey, TValue> item) => Add(item.Key, item.Value);

    public bool Remove(TKey key)
    {
        // A missing key returns false with no event. The value is read before removal so that the
        // Remove event can carry the full pair.
        if (!_items.TryGetValue(key, out var value))
        {
            return false;
        }

        _items.Remove(key);
        OnChanged(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value));
        return true;
    }

    /// <summary>
    /// Removes the pair only when the key is present and its stored value equals item.Value under
    /// the default equality comparer; otherwise it returns false and raises no event.
    /// </summary>
    public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item) && Remove(item.Key);

    public void Clear()
    {
        _items.Clear();
        OnChanged(NotifyCollectionChangedAction.Reset);
    }

    public bool ContainsKey(TKey key) => _items.ContainsKey(key);

    public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).Contains(item);

    public bool TryGetValue(TKey key, out TValue value) => _items.TryGetValue(key, out value);

    public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)_items).CopyTo(array, arrayIndex);

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => _items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private void OnChanged(NotifyCollectionChangedAction action, object item = null)
    {
        // The single-item event constructor accepts Reset only without an item, so Reset uses the
        // action-only form.
        CollectionChanged?.Invoke(this, action == NotifyCollectionChangedAction.Reset
            ? new NotifyCollectionChangedEventArgs(action)
            : new NotifyCollectionChangedEventArgs(action, item));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
        // "Item[]" is the property name that WPF indexer bindings such as [key] listen for, so
        // those bindings refresh too.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
    }
}
