/*
 * Keeps the visible column order of a DevExpress GridControl in step with a
 * ColumnSelectorViewModel. The grid must have loaded and the selector must report IsInitialized
 * before anything happens. At that point the behavior records each column's Fixed value, reorders
 * the visible columns by the indices the selector holds, and subscribes to the selector's
 * ColumnsChanged so it can reapply that order. Preview mouse handlers detect a header drag that
 * passes the system drag threshold and hold a drag lease while it runs. After release they write
 * the resulting VisibleIndex values back to the selector and call Update. The _applying and
 * _saving flags stop the behavior's own writes from re-triggering an apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.View.Core.Behaviors;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using OMS.ViewModels.Core.ColumnPicker;

namespace OMS.Controls.Behaviors;

public class DxColumnOrderPersistenceBehavior : Behavior<GridControl>
{
    public static readonly DependencyProperty ColumnSelectorProperty = DependencyProperty.Register(
        nameof(ColumnSelector), typeof(ColumnSelectorViewModel), typeof(DxColumnOrderPersistenceBehavior),
        new PropertyMetadata(null, OnColumnSelectorChanged));

    /// <summary>
    /// Attached string set on a column to name it to the selector; when it is absent or empty,
    /// ResolveColumnKey falls back to a string Header.
    /// </summary>
    public static readonly DependencyProperty ColumnKeyProperty = DependencyProperty.RegisterAttached(
        "ColumnKey", typeof(string), typeof(DxColumnOrderPersistenceBehavior), new PropertyMetadata(null));

    /// <summary>
    /// Fixed value of each column as read at initialization, keyed by column instance, so a column
    /// added later has no entry and keeps its Fixed on reset.
    /// </summary>
    private readonly Dictionary<GridColumn, FixedStyle> _defaultFixed = new();
    private readonly ColumnDragLease _dragLease = new();

    private bool _gridReady;
    private bool _initialized;
    /// <summary>
    /// True while the behavior itself writes VisibleIndex or Fixed, so OnColumnsChanged ignores
    /// notifications caused by those writes.
    /// </summary>
    private bool _applying;
    /// <summary>
    /// True only while ColumnSelector.Update runs during Save.
    /// </summary>
    private bool _saving;
    /// <summary>
    /// Lets UnhookSelector remove the ColumnsChanged handler only when TryInitialize actually added
    /// it.
    /// </summary>
    private bool _columnsChangedHooked;

    // drag detection state
    private Point _pointerDownPosition;
    /// <summary>
    /// Set only when the press started inside a header, so drags begun in cells never count as
    /// column moves.
    /// </summary>
    private bool _pointerDownOnHeader;
    private bool _dragBegun;

    public ColumnSelectorViewModel ColumnSelector
    {
        get => (ColumnSelectorViewModel)GetValue(ColumnSelectorProperty);
        set => SetValue(ColumnSelectorProperty, value);
    }

    public static string GetColumnKey(DependencyObject d) => (string)d.GetValue(ColumnKeyProperty);

    public static void SetColumnKey(DependencyObject d, string value) => d.SetValue(ColumnKeyProperty, value);

    /// <summary>
    /// Returns null for a column with no key and a non-string Header; callers skip such columns
    /// when writing to the selector.
    /// </summary>
    private static string ResolveColumnKey(GridColumn column)
    {
        var key = GetColumnKey(column);
        if (!string.IsNullOrEmpty(key))
        {
            return key;
        }

        return column.Header as string;
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.Loaded += OnGridLoaded;
        AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
        AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;

        // A grid that is already loaded at attach time is marked ready here, so readiness does not
        // wait on a Loaded event.
        if (AssociatedObject.IsLoaded)
        {
            _gridReady = true;
        }

        HookSelector(ColumnSelector);
        TryInitialize();
    }

    protected override void OnDetaching()
    {
        AssociatedObject.Loaded -= OnGridLoaded;
        AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
        AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
        AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;

        // save a drag that was in flight and always release the drag lease
        try
        {
            if (_dragBegun)
            {
                _dragBegun = false;
                Save();
            }
        }
        finally
        {
            _dragLease.Release();
        }

        UnhookSelector(ColumnSelector);
        base.OnDetaching();
    }

    /// <summary>
    /// Replacing the selector clears _initialized, so the new selector gets a fresh capture of
    /// Fixed values and a fresh apply.
    /// </summary>
    private static void OnColumnSelectorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var behavior = (DxColumnOrderPersistenceBehavior)d;
        behavior.UnhookSelector(e.OldValue as ColumnSelectorViewModel);
        behavior.HookSelector(e.NewValue as ColumnSelectorViewModel);
        behavior._initialized = false;
        behavior.TryInitialize();
    }

    private void HookSelector(ColumnSelectorViewModel selector)
    {
        if (selector == null)
        {
            return;
        }

        // Removing before adding keeps one subscription even when a selector is hooked twice, as
        // in the property callback followed by OnAttached.
        selector.Initialized -= OnSelectorInitialized;
        selector.Initialized += OnSelectorInitialized;
        selector.ResetRequested -= OnResetRequested;
        selector.ResetRequested += OnResetRequested;
        // ColumnsChanged is hooked on demand once the grid has been initialized
    }

    private void UnhookSelector(ColumnSelectorViewModel selector)
    {
        if (selector == null)
        {
            return;
        }

        selector.Initialized -= OnSelectorInitialized;
        selector.ResetRequested -= OnResetRequested;
        if (_columnsChangedHooked)
        {
            selector.ColumnsChanged.Remove(OnColumnsChanged);
            _columnsChangedHooked = false;
        }
    }

    private void OnGridLoaded(object sender, RoutedEventArgs e)
    {
        _gridReady = true;
        TryInitialize();
    }

    private void OnSelectorInitialized(object sender, EventArgs e)
    {
        TryInitialize();
    }

    /// <summary>
    /// Reached from attach, load, selector change and the selector's Initialized event; it proceeds
    /// once all preconditions hold and at most once per selector.
    /// </summary>
    private void TryInitialize()
    {
        if (_initialized || !_gridReady || AssociatedObject?.Columns == null)
        {
            return;
        }

        if (ColumnSelector == null || !ColumnSelector.IsInitialized)
        {
            return;
        }

        _initialized = true;

        // capture auto-derived Fixed defaults before the first apply
        _defaultFixed.Clear();
        foreach (var column in AssociatedObject.Columns.OfType<GridColumn>())
        {
            _defaultFixed[column] = column.Fixed;
        }

        ApplySavedOrder();

        // The subscription is added only after the first apply.
        ColumnSelector.ColumnsChanged.Add(OnColumnsChanged);
        _columnsChangedHooked = true;
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Each press drops any leftover lease and clears the drag state, so every gesture starts
        // fresh.
        _dragLease.Release();
        _pointerDownPosition = e.GetPosition(AssociatedObject);
        _pointerDownOnHeader = IsWithinColumnHeader(e.OriginalSource as DependencyObject);
        _dragBegun = false;
    }

    private void OnPreviewMouseMove(object sender, MouseEventArgs e)
    {
        if (!_pointerDownOnHeader || _dragBegun || !_initialized || e.LeftButton != MouseButtonState.Pressed)
        {
            return;
        }

        var position = e.GetPosition(AssociatedObject);
        // Movement below the system minimum on both axes still counts as a click; with minimums of
        // 4, a move of (3, 2) stays a click while (5, 0) begins a drag.
        if (Math.Abs(position.X - _pointerDownPosition.X) < SystemParameters.MinimumHorizontalDragDistance &&
            Math.Abs(position.Y - _pointerDownPosition.Y) < SystemParameters.MinimumVerticalDragDistance)
        {
            return;
        }

        _dragBegun = true;
        // The lease is held from here until the deferred save below has finished.
        _dragLease.Acquire();
    }

    private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        _pointerDownOnHeader = false;
        if (!_dragBegun)
        {
            return;
        }

        _dragBegun = false;

        // defer the save to the dispatcher so the drag completes and grid indices are final
        AssociatedObject.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                // The finally block releases the lease even if Save throws.
                try
                {
                    Save();
                }
                finally
                {
                    _dragLease.Release();
                }
            }),
            System.Windows.Threading.DispatcherPriority.Background);
    }

    /// <summary>
    /// Walks up visual parents from the hit element, matching on the runtime type name; the walk
    /// stops at the first element that is neither Visual nor Visual3D, because
    /// VisualTreeHelper.GetParent accepts only those.
    /// </summary>
    private static bool IsWithinColumnHeader(DependencyObject source)
    {
        while (source != null)
        {
            if (source.GetType().Name == "GridColumnHeader")
            {
                return true;
            }

            source = source is Visual || source is System.Windows.Media.Media3D.Visual3D
                ? VisualTreeHelper.GetParent(source)
                : null;
        }

        return false;
    }

    /// <summary>
    /// Ignored during a drag. Restores the recorded Fixed values, reorders the columns by the
    /// selector's indices, then copies the resulting grid indices into the selector without calling
    /// Update.
    /// </summary>
    private void OnResetRequested(object sender, EventArgs e)
    {
        if (!_initialized || AssociatedObject?.Columns == null || ColumnDragState.IsDragging)
        {
            return;
        }

        _applying = true;
        try
        {
            // restore auto-derived Fixed defaults
            foreach (var column in AssociatedObject.Columns.OfType<GridColumn>())
            {
                if (_defaultFixed.TryGetValue(column, out var defaultFixed) && column.Fixed != defaultFixed)
                {
                    column.Fixed = defaultFixed;
                }
            }
        }
        finally
        {
            _applying = false;
        }

        ApplySavedOrder();
        SyncSelectorFromGrid();
    }

    private void SyncSelectorFromGrid()
    {
        if (ColumnSelector == null || AssociatedObject?.Columns == null)
        {
            return;
        }

        // Only visible columns with a non-negative index and a key are written; every other column
        // keeps whatever index the selector already holds.
        foreach (var column in AssociatedObject.Columns.OfType<GridColumn>())
        {
            var key = ResolveColumnKey(column);
            if (column.Visible && column.VisibleIndex >= 0 && !string.IsNullOrEmpty(key))
            {
                ColumnSelector.UpdateColumnIndex(key, column.VisibleIndex);
            }
        }
    }

    private void OnColumnsChanged(object sender, EventArgs e)
    {
        if (!_initialized || _applying || _saving || ColumnDragState.IsDragging)
        {
            return;
        }

        ApplySavedOrder();
    }

    /// <summary>
    /// Example: visible A(0), B(1), C(2); the selector has C at 0 and A at 1, and B has no index,
    /// so B falls back to 1. The sort keys are C 0, A 1, B 1, and VisibleIndex breaks the A/B tie,
    /// giving C=0, A=1, B=2. Hidden columns are never touched.
    /// </summary>
    private void ApplySavedOrder()
    {
        if (ColumnSelector == null || AssociatedObject?.Columns == null || ColumnDragState.IsDragging)
        {
            return;
        }

        _applying = true;
        try
        {
            var orderedColumns = AssociatedObject.Columns.OfType<GridColumn>()
                .Where(column => column.Visible)
                .OrderBy(ResolveOrderKey)
                .ThenBy(column => column.VisibleIndex)
                .ToList();

            for (var index = 0; index < orderedColumns.Count; index++)
            {
                // Only indices that differ are assigned, which limits the number of change
                // notifications.
                if (orderedColumns[index].VisibleIndex != index)
                {
                    orderedColumns[index].VisibleIndex = index;
                }
            }
        }
        finally
        {
            _applying = false;
        }
    }

    /// <summary>
    /// An index stored in the selector wins; otherwise the column's current grid position is used,
    /// so untracked columns keep their relative place.
    /// </summary>
    private int ResolveOrderKey(GridColumn column)
    {
        var key = ResolveColumnKey(column);
        if (!string.IsNullOrEmpty(key))
        {
            var column2 = ColumnSelector[key];
            if (column2?.Index != null)
            {
                return column2.Index.Value;
            }
        }

        return column.VisibleIndex;
    }

    /// <summary>
    /// Copies the grid's indices into the selector, then commits with Update under _saving, so any
    /// ColumnsChanged raised during the commit does not reapply the order.
    /// </summary>
    private void Save()
    {
        if (!_initialized || ColumnSelector == null || AssociatedObject?.Columns == null)
        {
            return;
        }

        foreach (var column in AssociatedObject.Columns.OfType<GridColumn>())
        {
            var key = ResolveColumnKey(column);
            if (column.Visible && column.VisibleIndex >= 0 && !string.IsNullOrEmpty(key))
            {
                ColumnSelector.UpdateColumnIndex(key, column.VisibleIndex);
            }
        }

        _saving = true;
        try
        {
            ColumnSelector.Update();
        }
        finally
        {
            _saving = false;
        }
    }
}
