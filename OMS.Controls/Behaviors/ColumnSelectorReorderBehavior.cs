/*
 * Turns mouse presses and drags in a list box into a reordering of its column selector entries. A
 * left press records the start point and the entry under the pointer. Once the pointer passes the
 * system drag threshold, a blocking drag starts, and DragOver keeps the hovered target, the
 * before-or-after choice and an insertion line current. When the drag ends, CompleteDrag removes
 * the line, rebuilds the order from the list's items and writes a new index to every entry. The
 * drag fields are shared by these handlers and cleared at the end of each drag, and
 * ColumnDragState is begun before each drag and ended on each return path of CompleteDrag.
 */
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Behaviors;
using OMS.ViewModels.Core.ColumnPicker;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace OMS.Controls.Behaviors
{
    /// <summary>
    /// Enables drag-and-drop reordering of the entries in a <see cref="ListBox"/> bound to a
    /// <see cref="ColumnSelectorViewModel"/>. Dragging an entry onto another moves it to the target
    /// position. A check box that is clicked instead of dragged is left untouched, and a live
    /// insertion line shows where the entry will land.
    /// </summary>
    public class ColumnSelectorReorderBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// The brush is read only when a line is created for a newly hovered row, so a change
        /// during a drag shows from the next row onward.
        /// </summary>
        public static readonly DependencyProperty InsertionBrushProperty =
            DependencyProperty.Register(nameof(InsertionBrush), typeof(Brush), typeof(ColumnSelectorReorderBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Press position, taken against the same reference as later move positions so the two can
        /// be compared against the drag threshold.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// Entry under the pointer at the last press; it stays null when the press was not on a
        /// row, and then no drag can start.
        /// </summary>
        private ColumnSelectorItemViewModel? _dragged;
        /// <summary>
        /// Row entry the drop would land next to; set by DragOver or Drop, and cleared by
        /// DragLeave, at drag start and in CompleteDrag.
        /// </summary>
        private ColumnSelectorItemViewModel? _dropTarget;
        /// <summary>
        /// True when the pointer was in the lower half of the target row, so the entry goes after
        /// that row instead of before it.
        /// </summary>
        private bool _dropBelowTarget;

        /// <summary>
        /// The line and the row it is drawn on are kept together so that a new line is created only
        /// when the hovered row changes.
        /// </summary>
        private InsertionAdorner? _adorner;
        private ListBoxItem? _adornedContainer;

        public Brush? InsertionBrush
        {
            get => (Brush?)GetValue(InsertionBrushProperty);
            set => SetValue(InsertionBrushProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // The list is both the drag source and the drop target, so it must accept drops
            // itself.
            AssociatedObject.AllowDrop = true;
            // Preview events let the press and the moves be seen before the row elements handle
            // them.
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
            AssociatedObject.DragOver += OnDragOver;
            AssociatedObject.Drop += OnDrop;
            AssociatedObject.DragLeave += OnDragLeave;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
            AssociatedObject.DragOver -= OnDragOver;
            AssociatedObject.Drop -= OnDrop;
            AssociatedObject.DragLeave -= OnDragLeave;
            base.OnDetaching();
        }

        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Each press replaces the candidate, so a press outside any row clears an earlier one.
            _startPoint = e.GetPosition(null);
            _dragged = ResolveItem(e.OriginalSource as DependencyObject);
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || _dragged == null)
            {
                return;
            }

            Point position = e.GetPosition(null);
            // Example: with a threshold of 4 in each direction, a move of 3 right and 2 down
            // returns here, while a move of 5 right starts the drag.
            if (Math.Abs(position.X - _startPoint.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(position.Y - _startPoint.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            // Leave the check box alone so it can still be clicked.
            if (e.OriginalSource is DependencyObject source && FindAncestor<CheckBox>(source) != null)
            {
                // Clearing the candidate keeps further moves during this press from starting a
                // drag.
                _dragged = null;
                return;
            }

            // The local copy keeps the dragged entry for the finally block, because CompleteDrag
            // clears the field.
            var dragged = _dragged;
            // A target left over from an earlier drag must not carry over; with no target set,
            // CompleteDrag makes no move.
            _dropTarget = null;

            ColumnDragState.Begin();
            try
            {
                // DoDragDrop blocks until the drop or cancel, so CompleteDrag runs once after it,
                // whether the drag was dropped, cancelled or ended by an exception.
                DragDrop.DoDragDrop(AssociatedObject, dragged, DragDropEffects.Move);
            }
            finally
            {
                CompleteDrag(dragged);
            }
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Move;
            e.Handled = true;

            // Scrolling is tried before the row check, so an edge area that holds no row still
            // scrolls.
            AutoScroll(e.GetPosition(AssociatedObject));

            ListBoxItem? container = FindAncestor<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (container?.DataContext is not ColumnSelectorItemViewModel target)
            {
                return;
            }

            // Work out whether the drop would place the entry before or after the row it hovers over.
            Point localPosition = e.GetPosition(AssociatedObject);
            // Midpoint of the hovered row in list coordinates. Example: a row at Y 40 with height
            // 20 gives 50, so a pointer at Y 53 means below and one at Y 47 means above.
            Point containerPosition = container.TranslatePoint(new Point(0, container.ActualHeight / 2), AssociatedObject);
            _dropTarget = target;
            _dropBelowTarget = localPosition.Y > containerPosition.Y;

            ShowInsertionLine(container, _dropBelowTarget);
        }

        private void OnDragLeave(object sender, DragEventArgs e)
        {
            // The next DragOver sets the target again if the pointer is still over a row.
            _dropTarget = null;
            RemoveInsertionLine();
        }

        private void OnDrop(object sender, DragEventArgs e)
        {
            // Takes the row under the drop point; dropping off any row keeps the target that
            // DragOver last set.
            ListBoxItem? container = FindAncestor<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (container?.DataContext is ColumnSelectorItemViewModel target)
            {
                _dropTarget = target;
            }
        }

        private void CompleteDrag(ColumnSelectorItemViewModel dragged)
        {
            // The line is removed first, so it disappears even when the order stays unchanged.
            RemoveInsertionLine();

            ColumnSelectorItemViewModel? target = _dropTarget;
            _dropTarget = null;
            _dragged = null;

            // Dropping outside any row, or onto the dragged entry itself, ends without renumbering
            // and without calling Update.
            if (dragged == null || target == null || dragged == target)
            {
                ColumnDragState.End();
                return;
            }

            // The new order is built from the list's items in their displayed order, and only
            // entries of the column selector item type are renumbered.
            var items = AssociatedObject.Items.OfType<ColumnSelectorItemViewModel>().ToList();
            items.Remove(dragged);

            // The index is taken after the removal, so it refers to the shortened list. Example:
            // in [A,B,C,D], A dropped below C leaves [B,C,D], C is at 1, A is inserted at 2,
            // giving [B,C,A,D] with indexes 0 to 3.
            int targetIndex = items.IndexOf(target);
            // A target that is no longer among the items leaves the order as it was.
            if (targetIndex < 0)
            {
                ColumnDragState.End();
                return;
            }

            items.Insert(_dropBelowTarget ? targetIndex + 1 : targetIndex, dragged);

            // Write the renumbered order back to the VM without firing per-item update callbacks.
            for (int i = 0; i < items.Count; i++)
            {
                items[i].SetIndex(i);
            }

            // ColumnDragState is ended before Update, so Update runs outside the begin and end
            // pair.
            ColumnDragState.End();

            // Single notification so the new order is written once.
            dragged.ParentViewModel?.Update();
        }

        private void AutoScroll(Point position)
        {
            // The lookup runs on every DragOver call and takes the first ScrollViewer found
            // depth-first.
            ScrollViewer? scrollViewer = FindDescendant<ScrollViewer>(AssociatedObject);
            if (scrollViewer == null)
            {
                return;
            }

            // Within 18 device-independent units of the top or bottom edge, each DragOver moves
            // the offset by one, so scroll speed follows how often DragOver fires.
            const double margin = 18;
            if (position.Y < margin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - 1);
            }
            else if (position.Y > AssociatedObject.ActualHeight - margin)
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + 1);
            }
        }

        private void ShowInsertionLine(ListBoxItem container, bool below)
        {
            // For the same row, the existing line is only updated with the new side.
            if (!ReferenceEquals(_adornedContainer, container))
            {
                RemoveInsertionLine();

                AdornerLayer? layer = InsertionAdorner.GetLayer(container);
                if (layer == null)
                {
                    // Without an adorner layer no line is shown, but the target and side set by
                    // DragOver still apply to the drop.
                    return;
                }

                _adorner = new InsertionAdorner(container, InsertionBrush);
                layer.Add(_adorner);
                _adornedContainer = container;
            }

            _adorner?.Update(below);
        }

        private void RemoveInsertionLine()
        {
            if (_adorner != null && _adornedContainer != null)
            {
                InsertionAdorner.GetLayer(_adornedContainer)?.Remove(_adorner);
            }

            // Both fields are reset even when nothing was removed, so the next ShowInsertionLine
            // always creates a new line.
            _adorner = null;
            _adornedContainer = null;
        }

        private ColumnSelectorItemViewModel? ResolveItem(DependencyObject? source)
        {
            // The entry comes from the row container's DataContext, so a press on any element
            // inside a row resolves to that row.
            ListBoxItem? container = FindAncestor<ListBoxItem>(source);
            return container?.DataContext as ColumnSelectorItemViewModel;
        }

        /// <summary>
        /// Walks up the visual tree from <paramref name="current"/> until a <typeparamref name="T"/> is found.
        /// </summary>
        private static T? FindAncestor<T>(DependencyObject? current)
            where T : DependencyObject
        {
            // The start element is tested too, so a source that already is a T is returned as it
            // is.
            while (current != null)
            {
                if (current is T ancestor)
                {
                    return ancestor;
                }

                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }

        /// <summary>
        /// Walks down the visual tree from <paramref name="root"/> until a <typeparamref name="T"/> is found.
        /// </summary>
        private static T? FindDescendant<T>(DependencyObject? root)
            where T : DependencyObject
        {
            if (root == null)
            {
                return null;
            }

            // Depth-first: each child's whole subtree is searched before its next sibling.
            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (child is T descendant)
                {
                    return descendant;
                }

                T? nested = FindDescendant<T>(child);
                if (nested != null)
                {
                    return nested;
                }
            }

            return null;
        }
    }
}
