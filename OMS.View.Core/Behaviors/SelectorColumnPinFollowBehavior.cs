/*
 * Keeps the one grid column flagged IsSelector pinned and placed alongside the columns flagged
 * IsPinTrigger. Wire runs on attach or load and watches Fixed and VisibleIndex on the selector and
 * on every trigger. Any change outside Reconcile's own writes queues at most one Reconcile on the
 * dispatcher. Reconcile copies the derived pin side onto the selector. It then renumbers the
 * visible columns so the selector sits just before the chosen trigger, called the anchor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.VisibleBinding;

namespace OMS.View.Core.Behaviors;

public class SelectorColumnPinFollowBehavior : Behavior<GridControl>
{
    /// <summary>
    /// Attached flags read from columns in Wire: only the first column flagged IsSelector is used,
    /// while every column flagged IsPinTrigger becomes a trigger.
    /// </summary>
    public static readonly DependencyProperty IsSelectorProperty = DependencyProperty.RegisterAttached("IsSelector", typeof(bool), typeof(SelectorColumnPinFollowBehavior), new PropertyMetadata(false));
    public static readonly DependencyProperty IsPinTriggerProperty = DependencyProperty.RegisterAttached("IsPinTrigger", typeof(bool), typeof(SelectorColumnPinFollowBehavior), new PropertyMetadata(false));

    private readonly List<GridColumn> _triggers = new List<GridColumn>();
    private readonly List<PropertyChangeNotifier> _notifiers = new List<PropertyChangeNotifier>();
    private GridColumn _selector;
    /// <summary>
    /// True from the moment a Reconcile is queued until it starts, so a burst of notifications adds
    /// no extra dispatcher work.
    /// </summary>
    private bool _reconcilePending;
    private bool _busy;

    public static bool GetIsSelector(DependencyObject d)
    {
        return (bool)d.GetValue(IsSelectorProperty);
    }

    public static void SetIsSelector(DependencyObject d, bool value)
    {
        d.SetValue(IsSelectorProperty, value);
    }

    public static bool GetIsPinTrigger(DependencyObject d)
    {
        return (bool)d.GetValue(IsPinTriggerProperty);
    }

    public static void SetIsPinTrigger(DependencyObject d, bool value)
    {
        d.SetValue(IsPinTriggerProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        ((FrameworkElement)(object)AssociatedObject).Loaded += OnGridLoaded;
        ((FrameworkElement)(object)AssociatedObject).Unloaded += OnGridUnloaded;
        // DragCompleted is a static event, so it must be removed on Unloaded and in OnDetaching. Reconcile does
        // nothing while a drag runs, so the end of a drag has to schedule it again.
        ColumnDragState.DragCompleted += ScheduleReconcile;
        // A grid that is already loaded will not raise Loaded for this behavior, so wiring happens
        // here instead.
        if (((FrameworkElement)(object)AssociatedObject).IsLoaded)
        {
            Wire();
        }
    }

    protected override void OnDetaching()
    {
        ((FrameworkElement)(object)AssociatedObject).Loaded -= OnGridLoaded;
        ((FrameworkElement)(object)AssociatedObject).Unloaded -= OnGridUnloaded;
        ColumnDragState.DragCompleted -= ScheduleReconcile;
        Unwire();
        base.OnDetaching();
    }

    private void OnGridLoaded(object sender, RoutedEventArgs e)
    {
        // Removing before adding leaves exactly one subscription, even when Loaded fires
        // repeatedly or OnAttached already subscribed.
        ColumnDragState.DragCompleted -= ScheduleReconcile;
        ColumnDragState.DragCompleted += ScheduleReconcile;
        Wire();
    }

    private void OnGridUnloaded(object sender, RoutedEventArgs e)
    {
        // Notifiers stay in place while the grid is unloaded; only the static drag subscription is
        // dropped, and OnGridLoaded rewires everything.
        ColumnDragState.DragCompleted -= ScheduleReconcile;
    }

    private void Wire()
    {
        Unwire();
        GridColumnCollection columns = AssociatedObject?.Columns;
        if (columns != null)
        {
            _selector = Enumerable.OfType<GridColumn>((System.Collections.IEnumerable)columns).FirstOrDefault(GetIsSelector);
            _triggers.AddRange(Enumerable.Where<GridColumn>(Enumerable.OfType<GridColumn>((System.Collections.IEnumerable)columns), (Func<GridColumn, bool>)GetIsPinTrigger));
            // Without both a selector and at least one trigger, nothing is watched and no
            // reconcile is queued.
            if (_selector != null && _triggers.Count != 0)
            {
                foreach (GridColumn item in Enumerable.Concat<GridColumn>((IEnumerable<GridColumn>)_triggers, (IEnumerable<GridColumn>)new GridColumn[1] { _selector }))
                {
                    AddNotifier(item, "Fixed");
                    AddNotifier(item, "VisibleIndex");
                }

                ScheduleReconcile();
            }
        }
    }

    private void AddNotifier(GridColumn column, string path)
    {
        PropertyChangeNotifier propertyChangeNotifier = new PropertyChangeNotifier((DependencyObject)(object)column, path);
        propertyChangeNotifier.ValueChanged += OnColumnPropertyChanged;
        _notifiers.Add(propertyChangeNotifier);
    }

    private void Unwire()
    {
        foreach (PropertyChangeNotifier notifier in _notifiers)
        {
            notifier.ValueChanged -= OnColumnPropertyChanged;
            notifier.Dispose();
        }

        _notifiers.Clear();
        _triggers.Clear();
        _selector = null;
    }

    /// <summary>Reacts to a column's Fixed or VisibleIndex changing. Anything that is not
    /// Reconcile's own write schedules the follow; the reconcile is coalesced on the dispatcher
    /// and also rescheduled when <see cref="ColumnDragState.DragCompleted"/> fires.</summary>
    private void OnColumnPropertyChanged(object sender, EventArgs e)
    {
        if (!_busy)
        {
            ScheduleReconcile();
        }
    }

    private void ScheduleReconcile()
    {
        if (!_reconcilePending && AssociatedObject != null)
        {
            _reconcilePending = true;
            // The pending flag is cleared before Reconcile runs, so a change that Reconcile itself
            // schedules can queue a fresh pass.
            AssociatedObject.Dispatcher.BeginInvoke((Delegate)(System.Action)delegate
            {
                _reconcilePending = false;
                Reconcile();
            }, System.Windows.Threading.DispatcherPriority.Background);
        }
    }

    private void Reconcile()
    {
        // IsDragging is re-checked because a drag can start between the property change and
        // this coalesced dispatcher turn.
        if (_busy || _selector == null || _triggers.Count == 0)
        {
            return;
        }

        GridColumnCollection columns = AssociatedObject?.Columns;
        if (columns == null || ColumnDragState.IsDragging)
        {
            return;
        }

        _busy = true;
        try
        {
            // Example: trigger A has Fixed None and trigger B is Right-fixed, giving Right, so the
            // selector becomes Right-fixed and B is the anchor if visible.
            FixedStyle targetFixed = DeriveSelectorFixed();
            if (((BaseColumn)_selector).Fixed != targetFixed)
            {
                ((BaseColumn)_selector).Fixed = targetFixed;
            }

            // A null anchor means no visible trigger is on that side, so only Fixed was updated.
            GridColumn anchor = ResolveAnchor(targetFixed);
            if (anchor == null)
            {
                return;
            }

            GridControl associatedObject = AssociatedObject;
            // Columns with a display slot, in display order; columns with a negative VisibleIndex
            // are left out and keep their index.
            List<GridColumn> items = Enumerable.OrderBy<GridColumn, int>(Enumerable.Where<GridColumn>(Enumerable.OfType<GridColumn>((System.Collections.IEnumerable)associatedObject.Columns), (Func<GridColumn, bool>)((GridColumn c) => ((BaseColumn)c).VisibleIndex >= 0)), (Func<GridColumn, int>)((GridColumn c) => ((BaseColumn)c).VisibleIndex)).ToList();
            if (!items.Contains(_selector) || !items.Contains(anchor))
            {
                ScheduleReconcile();
                return;
            }

            // Example: order [A, S, B, C] with anchor C; removing S gives [A, B, C], inserting at
            // index 2 gives [A, B, S, C], and only B and S are rewritten.
            items.Remove(_selector);
            int index = items.IndexOf(anchor);
            items.Insert(index, _selector);
            for (int i = 0; i < items.Count; i++)
            {
                if (((BaseColumn)items[i]).VisibleIndex != i)
                {
                    ((BaseColumn)items[i]).VisibleIndex = i;
                }
            }
        }
        finally
        {
            _busy = false;
        }
    }

    private GridColumn ResolveAnchor(FixedStyle target)
    {
        // Pinned, the anchor must be a visible trigger on that same side; unpinned, the first
        // visible trigger wins, in the grid's column order at Wire time.
        if (target != FixedStyle.None)
        {
            return _triggers.FirstOrDefault((GridColumn t) => ((BaseColumn)t).Fixed == target && IsColumnVisible(t));
        }

        return _triggers.FirstOrDefault((Func<GridColumn, bool>)IsColumnVisible);
    }

    private static bool IsColumnVisible(GridColumn column)
    {
        // Visible alone is not enough; the column must also hold a display slot.
        if (column != null && ((BaseColumn)column).Visible)
        {
            return ((BaseColumn)column).VisibleIndex >= 0;
        }

        return false;
    }

    /// <summary>Fixed follows the triggers: Left wins over Right, otherwise
    /// Right when any trigger is Right-fixed, otherwise None.</summary>
    private FixedStyle DeriveSelectorFixed()
    {
        if (_triggers.Any((GridColumn t) => ((BaseColumn)t).Fixed == FixedStyle.Left))
        {
            return FixedStyle.Left;
        }

        if (_triggers.Any((GridColumn t) => ((BaseColumn)t).Fixed == FixedStyle.Right))
        {
            return FixedStyle.Right;
        }

        return FixedStyle.None;
    }
}
