/*
 * Keeps one shared Offset value with a set of ScrollViewers held only through weak references, so
 * the set does not keep them alive. Add skips a viewer that is already present. Remove and
 * ClearEmpty also drop entries whose viewer has been collected. GetScrollViewers returns only the
 * viewers that are still alive.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using OMS.Shared.Common;

namespace OMS.View.Core.Behaviors.ScrollSynchronizer;

internal class OffSetContainer
{
    private readonly List<WeakReferenceEx<ScrollViewer>> _scrollViewers = new List<WeakReferenceEx<ScrollViewer>>();

    public double Offset { get; set; }

    /// <summary>
    /// Counts stored entries, including ones whose ScrollViewer has been collected but not yet
    /// pruned by Remove or ClearEmpty.
    /// </summary>
    public int Count => _scrollViewers.Count;

    public void Add(ScrollViewer scrollViewer)
    {
        if (!_scrollViewers.Any((WeakReferenceEx<ScrollViewer> x) => x.Target == scrollViewer))
        {
            _scrollViewers.Add(new WeakReferenceEx<ScrollViewer>(scrollViewer));
        }
    }

    public void Add(ScrollViewer[] scrollViewers)
    {
        foreach (ScrollViewer scrollViewer in scrollViewers)
        {
            Add(scrollViewer);
        }
    }

    public void Remove(ScrollViewer scrollViewer)
    {
        // Walks backwards so that RemoveAt does not shift entries still to be visited; dead
        // entries are pruned on the same pass.
        for (int index = _scrollViewers.Count - 1; index >= 0; index--)
        {
            ScrollViewer target = _scrollViewers[index].Target;
            if (target == scrollViewer || target == null)
            {
                _scrollViewers.RemoveAt(index);
            }
        }
    }

    public List<ScrollViewer> GetScrollViewers()
    {
        return (from x in _scrollViewers
            where x.Target != null
            select x.Target).ToList();
    }

    public void ClearEmpty()
    {
        for (int index = _scrollViewers.Count - 1; index >= 0; index--)
        {
            if (_scrollViewers[index].Target == null)
            {
                _scrollViewers.RemoveAt(index);
            }
        }
    }
}
