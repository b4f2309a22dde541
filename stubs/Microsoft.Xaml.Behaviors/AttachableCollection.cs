// Stand-in for Microsoft.Xaml.Behaviors.Wpf (not served by NuGet here): the collections Interaction keeps per element.
using System.Collections.ObjectModel;
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

/// <summary>
/// Items added while the collection is attached to an element are attached to it; removed items are detached.
/// </summary>
public abstract class AttachableCollection<T> : Collection<T>, IAttachedObject where T : DependencyObject, IAttachedObject
{
    /// <summary>
    /// The library's collection derives from FreezableCollection&lt;T&gt;, so it is itself a
    /// Freezable that raises change notifications; this one is a plain Collection&lt;T&gt; that
    /// attaches and detaches its items in these overrides instead.
    /// </summary>
    private DependencyObject _associatedObject;

    public DependencyObject AssociatedObject => _associatedObject;

    public void Attach(DependencyObject dependencyObject)
    {
        if (ReferenceEquals(dependencyObject, _associatedObject))
            return;
        if (_associatedObject != null)
            throw new InvalidOperationException("The collection is already attached to another element.");
        _associatedObject = dependencyObject;
        foreach (var item in this)
            item.Attach(dependencyObject);
    }

    public void Detach()
    {
        foreach (var item in this)
            item.Detach();
        _associatedObject = null;
    }

    protected override void InsertItem(int index, T item)
    {
        if (Contains(item))
            throw new InvalidOperationException("The item is already in the collection.");
        base.InsertItem(index, item);
        if (_associatedObject != null)
            item.Attach(_associatedObject);
    }

    protected override void SetItem(int index, T item)
    {
        var old = this[index];
        if (_associatedObject != null)
            old.Detach();
        base.SetItem(index, item);
        if (_associatedObject != null)
            item.Attach(_associatedObject);
    }

    protected override void RemoveItem(int index)
    {
        var item = this[index];
        base.RemoveItem(index);
        if (_associatedObject != null)
            item.Detach();
    }

    protected override void ClearItems()
    {
        if (_associatedObject != null)
        {
            foreach (var item in this)
                item.Detach();
        }
        base.ClearItems();
    }
}

public sealed class BehaviorCollection : AttachableCollection<Behavior>
{
}

public sealed class TriggerCollection : AttachableCollection<TriggerBase>
{
}

public sealed class TriggerActionCollection : AttachableCollection<TriggerAction>
{
}
