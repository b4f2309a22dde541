/*
 * Recolors the rows of a DataGrid to show which rows are selected, setting foregrounds, fills,
 * borders and a row-selected flag on the controls inside each row from a set of bindable brushes.
 * Selection changes repaint just the rows whose items were added to or removed from the selection.
 * A listener on ItemsSource hooks the item generator so that rows are painted once their
 * containers exist, and the same generator listener can scroll the grid to the bottom once on
 * load. A collection listener scrolls newly added items into view while something is selected. All
 * painting goes through ChangeInternalBrushes, which picks a brush by control type and by the
 * control's ancestors.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Editors;
using Microsoft.Xaml.Behaviors;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;

namespace OMS.View.Core.Behaviors
{
    /// <summary>
    ///     A class PosDataGridSelectionBehavior.
    /// </summary>
    /// <seealso cref="T:Microsoft.Xaml.Behaviors.Behavior&lt;System.Windows.Controls.DataGrid&gt;" />
    public class PosDataGridSelectionBehavior : Behavior<DataGrid>
    {
        /// <summary>
        ///     Holds the Selected Brush Property.
        /// </summary>
        public static readonly DependencyProperty PosSelectedBrushProperty =
            DependencyProperty.Register("PosSelectedBrush", typeof(SolidColorBrush),
                                        typeof(PosDataGridSelectionBehavior), new PropertyMetadata(default(SolidColorBrush)));

        /// <summary>
        ///     Holds the UnSelected Brush Property.
        /// </summary>
        public static readonly DependencyProperty PosUnSelectedBrushProperty =
            DependencyProperty.Register("PosUnSelectedBrush", typeof(SolidColorBrush),
                                        typeof(PosDataGridSelectionBehavior), new PropertyMetadata(default(SolidColorBrush)));

        /// <summary>
        ///     Holds the Primary Brush Property.
        /// </summary>
        public static readonly DependencyProperty PosPrimaryBrushProperty =
            DependencyProperty.Register("PosPrimaryBrush", typeof(SolidColorBrush), typeof(PosDataGridSelectionBehavior),
                                        new PropertyMetadata(default(SolidColorBrush)));

        /// <summary>
        ///     Holds the Danger Brush Property.
        /// </summary>
        public static readonly DependencyProperty PosDangerBrushProperty =
            DependencyProperty.Register("PosDangerBrush", typeof(SolidColorBrush), typeof(PosDataGridSelectionBehavior),
                                        new PropertyMetadata(default(SolidColorBrush)));

        /// <summary>
        ///     Holds the Grey Brush Property.
        /// </summary>
        public static readonly DependencyProperty PosGreyBrushProperty = DependencyProperty.Register("PosGreyBrush",
            typeof(SolidColorBrush), typeof(PosDataGridSelectionBehavior), new PropertyMetadata(default(SolidColorBrush)));

        /// <summary>
        /// When true, the first generator pass that reports generated containers scrolls the grid
        /// to the bottom instead of painting rows; it defaults to false.
        /// </summary>
        public static readonly DependencyProperty ScrollToBottomOnLoadProperty = DependencyProperty.Register(
            nameof(ScrollToBottomOnLoad), typeof(bool), typeof(PosDataGridSelectionBehavior), new PropertyMetadata(default(bool)));

        /// <summary>
        /// Set once the load-time scroll has been attempted, and cleared when a selected row is
        /// painted; together with ScrollToBottomOnLoad it decides whether the generator listener
        /// stays subscribed after a pass.
        /// </summary>
        private bool _scrolled;

        /// <summary>
        ///     Gets the pos selected brush.
        /// </summary>
        /// <value>The pos selected brush.</value>
        public SolidColorBrush PosSelectedBrush
        {
            get { return (SolidColorBrush)GetValue(PosSelectedBrushProperty); }
            set { SetValue(PosSelectedBrushProperty, value); }
        }

        /// <summary>
        ///     Gets the pos un selected brush.
        /// </summary>
        /// <value>The pos un selected brush.</value>
        public SolidColorBrush PosUnSelectedBrush
        {
            get { return (SolidColorBrush)GetValue(PosUnSelectedBrushProperty); }
            set { SetValue(PosUnSelectedBrushProperty, value); }
        }

        /// <summary>
        ///     Gets the pos primary brush.
        /// </summary>
        /// <value>The pos primary brush.</value>
        public SolidColorBrush PosPrimaryBrush
        {
            get { return (SolidColorBrush)GetValue(PosPrimaryBrushProperty); }
            set { SetValue(PosPrimaryBrushProperty, value); }
        }

        /// <summary>
        ///     Gets the pos danger brush.
        /// </summary>
        /// <value>The pos danger brush.</value>
        public SolidColorBrush PosDangerBrush
        {
            get { return (SolidColorBrush)GetValue(PosDangerBrushProperty); }
            set { SetValue(PosDangerBrushProperty, value); }
        }

        /// <summary>
        ///     Gets the pos grey brush.
        /// </summary>
        /// <value>The pos grey brush.</value>
        public SolidColorBrush PosGreyBrush
        {
            get { return (SolidColorBrush)GetValue(PosGreyBrushProperty); }
            set { SetValue(PosGreyBrushProperty, value); }
        }

        public bool ScrollToBottomOnLoad
        {
            get { return (bool)GetValue(ScrollToBottomOnLoadProperty); }
            set { SetValue(ScrollToBottomOnLoadProperty, value); }
        }

        /// <summary>
        ///     A method call when behavior is attached on control.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.SelectionChanged += SelectionChanged;
            // ItemsSource has no changed event of its own, so a property descriptor reports each
            // new source assignment to Handler, which then wires the collection and generator
            // listeners.
            var pd = DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid));
            pd?.AddValueChanged(AssociatedObject, Handler);

            base.OnAttached();
        }

        /// <summary>
        ///     A method call when behavior is detached on control.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= SelectionChanged;
            // Removes the subscriptions made in OnAttached and Handler; the collection listener is
            // removed for the source held at detach time.
            DependencyPropertyDescriptor.FromProperty(ItemsControl.ItemsSourceProperty, typeof(DataGrid))?.RemoveValueChanged(AssociatedObject, Handler);
            AssociatedObject.ItemContainerGenerator.StatusChanged -= ItemGeneratorStatusChanged;
            if (AssociatedObject.ItemsSource is INotifyCollectionChanged iNotifyCollectionChanged)
            {
                CollectionChangedEventManager.RemoveHandler(iNotifyCollectionChanged,
                    CollectionOnCollectionChanged);
            }

            base.OnDetaching();
        }

        /// <summary>
        ///     Handlers the specified sender.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void Handler(object sender, EventArgs e)
        {
            // Only observable sources are wired. The weak event manager lets the collection notify
            // the behavior without holding a strong reference to it.
            if (AssociatedObject.ItemsSource is INotifyCollectionChanged iNotifyCollectionChanged)
            {
                CollectionChangedEventManager.AddHandler(iNotifyCollectionChanged, CollectionOnCollectionChanged);
                // Removing before adding keeps a single generator subscription, however many times
                // the source is replaced.
                AssociatedObject.ItemContainerGenerator.StatusChanged -= ItemGeneratorStatusChanged;
                AssociatedObject.ItemContainerGenerator.StatusChanged += ItemGeneratorStatusChanged;
            }
        }

        /// <summary>
        ///     Items the generator status changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void ItemGeneratorStatusChanged(object sender, EventArgs e)
        {
            // Painting needs realized rows, so every generator status other than
            // ContainersGenerated is ignored.
            if (AssociatedObject.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return;

            // On the first generated pass with scroll-on-load, the first child of the template
            // root's first child is expected to be the ScrollViewer. If that cast fails nothing
            // scrolls, but the flag is still set. No rows are painted on this pass, so the
            // listener stays subscribed for the next one.
            if (ScrollToBottomOnLoad && !_scrolled)
            {
                var child = VisualTreeHelper.GetChild(VisualTreeHelper.GetChild(AssociatedObject, 0), 0);
                (child as ScrollViewer)?.ScrollToBottom();
                _scrolled = true;
                return;
            }
            // Paints every realized row. Selected rows get the selected brush; the others get the
            // danger brush when the row's alternate flag is set, otherwise the unselected brush.
            foreach (var item in AssociatedObject.FindVisualChildren<DataGridRow>().ToList())
            {
                if (item.IsSelected)
                {
                    // A selected row clears the flag, so the check below unsubscribes the listener
                    // even when scroll-on-load is on.
                    _scrolled = false;
                    ChangeInternalBrushes(item, PosSelectedBrush, true);
                }
                else
                {
                    var unselectBrush = DataGridExtensions.GetAlternateBoolValue(item) ? PosDangerBrush : PosUnSelectedBrush;
                    ChangeInternalBrushes(item, unselectBrush, false);
                }
            }

            // no need to further process events
            if (ScrollToBottomOnLoad && _scrolled) return;

            // Trace: with ScrollToBottomOnLoad false, the listener is removed after the first
            // painting pass. With it true, pass one scrolls and pass two paints. The listener is
            // removed only if that second pass met a selected row; otherwise it keeps repainting
            // on each later generation.
            AssociatedObject.ItemContainerGenerator.StatusChanged -= ItemGeneratorStatusChanged;
        }

        /// <summary>
        ///     Handles the <see cref="E:CollectionChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void CollectionOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                // Acts only on an Add with at least one new item while the grid has a selection,
                // and scrolls to the last new item; for example, three items added at once scrolls
                // to NewItems[2]. Other actions are ignored.
                if (args.NewItems?.Count > 0 && AssociatedObject.SelectedItem != null)
                {
                    AssociatedObject.ScrollIntoView(args.NewItems[args.NewItems.Count - 1]);
                }
            }
        }

        /// <summary>
        ///     Handles the <see cref="E:SelectionChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            if (!(sender is DataGrid dataGrid))
            {
                return;
            }

            // Rows are matched to items by reference equality on DataContext. Items whose rows are
            // not realized find no row and are skipped.
            var associatedObject = dataGrid.FindVisualChildren<DataGridRow>().ToList();

            foreach (var removedItem in args.RemovedItems)
            {
                var selectedRow = associatedObject.FirstOrDefault(x => x.DataContext == removedItem);
                if (selectedRow != null)
                {
                    // A deselected row falls back to the danger or unselected brush by its
                    // alternate flag, the same choice the generator pass makes.
                    var unselectBrush = DataGridExtensions.GetAlternateBoolValue(selectedRow) ? PosDangerBrush : PosUnSelectedBrush;
                    ChangeInternalBrushes(selectedRow, unselectBrush, false);
                }
            }

            foreach (var addedItem in args.AddedItems)
            {
                var selectedRow = associatedObject.FirstOrDefault(x => x.DataContext == addedItem);
                if (selectedRow != null)
                {
                    ChangeInternalBrushes(selectedRow, PosSelectedBrush, true);
                }
            }
        }

        /// <summary>
        ///     Change foreground and background Brushes.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="brush">The brush.</param>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        private void ChangeInternalBrushes(DataGridRow row, SolidColorBrush brush, bool isSelected)
        {
            var textBoxes = row.FindVisualChildren<TextBox>().ToList();
            // If the row has text boxes and every one already carries the target brush object, the
            // row is taken as painted and nothing else is changed. Rows without any text box are
            // always repainted.
            if (textBoxes.Count > 0
                && textBoxes.All(x => x.Foreground == brush))
            {
                return;
            }

            var textBlock = row.FindVisualChildren<TextBlock>();
            var textEditCollection = row.FindVisualChildren<TextEdit>();
            var path = row.FindVisualChildren<Path>();
            var button = row.FindVisualChildren<Button>();
            var border = row.FindVisualChildren<Border>();
            var autoComplete = row.FindVisualChildren<AutoComplete>();
            var toggleButton = row.FindVisualChildren<System.Windows.Controls.Primitives.ToggleButton>();
            var checkbox = row.FindVisualChildren<CheckBox>();

            foreach (var item in textBoxes)
            {
                item.Foreground = brush;
            }

            // Only paths inside a WrapPanel are recolored: the target brush when selected, the
            // primary brush otherwise.
            foreach (var item in path)
            {
                if (item.FindParent<WrapPanel>() != null)
                {
                    item.Fill = isSelected ? brush : PosPrimaryBrush;
                }
            }

            foreach (var item in button)
            {
                // A button is recolored when it lacks a StackPanel ancestor or lacks a Grid
                // ancestor; buttons with both are left alone. When unselected, enabled buttons get
                // the primary brush and disabled ones get grey.
                if (item.FindParent<StackPanel>() == null
                    || item.FindParent<Grid>() == null)
                {
                    var foreground = (item.IsEnabled) ? PosPrimaryBrush : PosGreyBrush;
                    item.Foreground = isSelected ? brush : foreground;
                }
            }

            foreach (var item in border)
            {
                // For each border, a TextBox ancestor that is not inside an AutoComplete receives
                // the row-selected flag, and a TextEdit ancestor is styled by selection and
                // read-only state.
                var textBox = item.FindParent<TextBox>();
                var autoCompleteControl = textBox?.FindParent<AutoComplete>();
                var textEdit = item.FindParent<TextEdit>();

                if (textBox != null && autoCompleteControl == null)
                {
                    DataGridRowExtensions.SetIsParentRowSelected(textBox, isSelected);
                }
                if (textEdit != null)
                {
                    var isReadonly = textEdit.IsReadOnly;
                    textEdit.BorderBrush = (isSelected && !isReadonly) ? brush : Brushes.Transparent;
                    textEdit.SelectAllOnMouseUp = !isReadonly;
                    // Example: a selected, editable editor gets padding (4,0,0,0), margin 0 and
                    // the target border brush. Any other case gets padding 0, margin (-2,0,0,0)
                    // and a transparent border brush.
                    item.Padding = isSelected && !isReadonly ? new Thickness(4, 0, 0, 0) : new Thickness(0, 0, 0, 0);
                    item.Margin = isSelected && !isReadonly ? new Thickness(0) : new Thickness(-2, 0, 0, 0);
                }
            }

            foreach (var item in autoComplete)
            {
                // AutoComplete borders show the target brush when selected and the primary brush
                // otherwise; toggle button borders fall back to grey instead.
                item.BorderBrush = isSelected ? brush : PosPrimaryBrush;
            }
            foreach (var item in toggleButton)
            {
                item.BorderBrush = isSelected ? brush : PosGreyBrush;
            }

            foreach (var item in textBlock)
            {
                // Either named text block is skipped and keeps its brush.
                if (item.Name == "ActiveTextBlock" || item.Name == "InactiveTextBlock")
                {
                    continue;
                }

                // Text blocks inside a Label take white when the row is selected and the primary
                // brush otherwise. Other text blocks take the target brush unless they sit inside
                // a Button or a WrapPanel.
                var parentAssertion = item.FindParent<Button>() == null
                                      && item.FindParent<WrapPanel>() == null;

                var parentHeaderAssertion = item.FindParent<Label>() != null;

                if (parentAssertion && !parentHeaderAssertion)
                {
                    item.Foreground = brush;
                }

                if (parentHeaderAssertion)
                {
                    item.Foreground = isSelected ? Brushes.White : PosPrimaryBrush;
                }
            }

            foreach (var item in checkbox)
            {
                // Check boxes receive only the row-selected flag, not a brush.
                DataGridRowExtensions.SetIsParentRowSelected(item, isSelected);
            }

            foreach (var item in textEditCollection)
            {
            }
        }
    }
}
