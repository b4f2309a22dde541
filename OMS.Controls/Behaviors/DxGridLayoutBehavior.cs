/*
 * Turns a DevExpress GridControl's SizeChanged event and each column's Width and Visible property
 * changes into one LayoutChanged event. OnAttached subscribes the handlers and OnDetaching removes
 * the same handlers through shared static property descriptors. Columns are hooked only as they
 * exist in Columns at attach time, so columns added afterwards raise nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;

namespace OMS.Controls.Behaviors
{
    /// <summary>
    /// Reports layout changes of a grid through LayoutChanged: a column shown or hidden, a column width
    /// changed, or the grid resized. MouseButtonReleased tells whether the change came with the mouse
    /// button up (a finished drag) rather than during one.
    /// </summary>
    public class DxGridLayoutBehavior : Behavior<GridControl>
    {
        public enum LayoutChangedType
        {
            ColumnVisible,
            ColumnWidth,
            SizeChanged
        }

        public class MyEventArgs : EventArgs
        {
            public MyEventArgs(IList<LayoutChangedType> layoutChangedTypes, bool mouseButtonReleased)
            {
                LayoutChangedTypes = layoutChangedTypes;
                MouseButtonReleased = mouseButtonReleased;
            }

            public IList<LayoutChangedType> LayoutChangedTypes { get; }

            public bool MouseButtonReleased { get; }
        }

        /// <summary>
        /// These static descriptors are shared by every instance; a handler added through
        /// AddValueChanged is removed only through the same descriptor with the same handler, so
        /// detaching undoes attaching.
        /// </summary>
        private static readonly DependencyPropertyDescriptor WidthDescriptor =
            DependencyPropertyDescriptor.FromProperty(BaseColumn.WidthProperty, typeof(GridColumn));

        private static readonly DependencyPropertyDescriptor VisibleDescriptor =
            DependencyPropertyDescriptor.FromProperty(BaseColumn.VisibleProperty, typeof(GridColumn));

        public event EventHandler<MyEventArgs> LayoutChanged;

        public GridControl Grid => AssociatedObject;

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SizeChanged += OnSizeChanged;
            foreach (var column in AssociatedObject.Columns)
            {
                WidthDescriptor.AddValueChanged(column, OnColumnWidthChanged);
                VisibleDescriptor.AddValueChanged(column, OnColumnVisibleChanged);
            }
        }

        /// <summary>
        /// Handlers are removed before base.OnDetaching, while AssociatedObject is still set.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.SizeChanged -= OnSizeChanged;
            foreach (var column in AssociatedObject.Columns)
            {
                WidthDescriptor.RemoveValueChanged(column, OnColumnWidthChanged);
                VisibleDescriptor.RemoveValueChanged(column, OnColumnVisibleChanged);
            }

            base.OnDetaching();
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e) => Raise(LayoutChangedType.SizeChanged);

        private void OnColumnWidthChanged(object sender, EventArgs e) => Raise(LayoutChangedType.ColumnWidth);

        private void OnColumnVisibleChanged(object sender, EventArgs e) => Raise(LayoutChangedType.ColumnVisible);

        private void Raise(LayoutChangedType type)
        {
            // Each raise carries a single change type. The mouse flag reads the live left button
            // state at raise time, so a width change made while the left button is held down
            // during a drag reports false.
            LayoutChanged?.Invoke(this, new MyEventArgs(new[] { type }, Mouse.LeftButton == MouseButtonState.Released));
        }
    }
}
