/*
 * Turns Enter, Up and Down key presses inside a DevExpress grid into row moves and then puts
 * keyboard focus and a full selection into the text editor of the newly current cell. On attach
 * the behavior only subscribes to the grid's Loaded and Unloaded events. Loaded finds the
 * TableView, hooks its PreviewKeyDown and can optionally focus a starting cell. Unloaded unhooks
 * that same view. Each key event passes through a fixed chain: list box and AutoComplete checks, a
 * per-editor Enter target column, the row-level Enter column, then Up/Down handling that lets
 * multi-line text boxes keep caret movement. Row moves go through MoveFocus, which skips group
 * footer rows and hidden group sub-rows.
 */
using System.Windows;
using OMS.ViewModels.Core.Groups;
using DevExpress.Xpf.Grid;
using Microsoft.Xaml.Behaviors;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;

namespace OMS.Controls.Behaviors
{
    public class DxMoveFocusBehavior : Behavior<GridControl>
    {
        /// <summary>
        /// Matched against GridColumn.Name; when null or empty the Enter-moves-down-a-row branch is
        /// off, and on load no column is chosen after the first cell is focused.
        /// </summary>
        public string NextRowFocusColumnName
        {
            get => (string)GetValue(NextRowFocusColumnNameProperty);
            set => SetValue(NextRowFocusColumnNameProperty, value);
        }
        public static readonly DependencyProperty NextRowFocusColumnNameProperty =
            DependencyProperty.Register(nameof(NextRowFocusColumnName), typeof(string), typeof(DxMoveFocusBehavior), new PropertyMetadata(null));

        /// <summary>
        /// When true, Loaded moves to the grid's first cell, focuses the grid and, if
        /// NextRowFocusColumnName matches a column, focuses that column's editor.
        /// </summary>
        public bool FocusFirstColumn
        {
            get => (bool)GetValue(FocusFirstColumnProperty);
            set => SetValue(FocusFirstColumnProperty, value);
        }
        public static readonly DependencyProperty FocusFirstColumnProperty =
            DependencyProperty.Register(nameof(FocusFirstColumn), typeof(bool), typeof(DxMoveFocusBehavior), new PropertyMetadata(false));

        protected override void OnAttached()
        {
            // Subscribing through WeakEventManager keeps the grid's event lists from holding a
            // strong reference to this behavior.
            WeakEventManager<GridControl, RoutedEventArgs>.AddHandler(AssociatedObject, nameof(GridControl.Loaded), OnLoaded);
            WeakEventManager<GridControl, RoutedEventArgs>.AddHandler(AssociatedObject, nameof(GridControl.Unloaded), OnUnloaded);
        }
        protected override void OnDetaching()
        {
            WeakEventManager<GridControl, RoutedEventArgs>.RemoveHandler(AssociatedObject, nameof(GridControl.Loaded), OnLoaded);
            WeakEventManager<GridControl, RoutedEventArgs>.RemoveHandler(AssociatedObject, nameof(GridControl.Unloaded), OnUnloaded);
        }

        /// <summary>
        /// Kept so OnUnloaded removes the handler from the same view instance that OnLoaded
        /// subscribed to.
        /// </summary>
        private TableView _tableView;
        /// <summary>
        /// The async work is started without the Loaded handler waiting for its delays to finish.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e) => OnLoadedAsync(sender, e).Forget();
        private async Task OnLoadedAsync(object sender, RoutedEventArgs e)
        {
            // Uses the grid's own View when it is a TableView; otherwise the first TableView found
            // among the grid's visual children.
            if (AssociatedObject.View is TableView tableView)
                _tableView = tableView;
            else
                _tableView = AssociatedObject.FindVisualChildren<TableView>(false)?.FirstOrDefault();
            // With no TableView found, no key handling is installed for this load.
            if (_tableView != null)
                WeakEventManager<TableView, KeyEventArgs>.AddHandler(_tableView, nameof(TableView.PreviewKeyDown), OnPreviewKeyDown);
            if (FocusFirstColumn)
            {
                GridCommands.MoveFirstCell.Execute(AssociatedObject, null);
                // The pauses give the grid time to apply the cell move and focus change before
                // Keyboard.FocusedElement is read.
                await Task.Delay(150);
                AssociatedObject.Focus();
                await Task.Delay(150);

                var nextColumn = AssociatedObject?.Columns?.FirstOrDefault(x => x.Name == NextRowFocusColumnName);
                if (nextColumn != null)
                {
                    // The focused element is taken as the container in which the editor is
                    // searched after CurrentColumn changes.
                    if (Keyboard.FocusedElement is FrameworkElement focusedControl)
                    {
                        AssociatedObject.CurrentColumn = nextColumn;
                        // A TextBox is preferred; a TextEdit is used only when no visible,
                        // focusable TextBox is inside the focused element.
                        var mainInput = GetInputElement<TextBox>(focusedControl) as FrameworkElement;
                        mainInput ??= GetInputElement<TextEdit>(focusedControl);
                        await Task.Delay(150);
                        mainInput?.Focus();
                    }
                }
            }
        }
        /// <summary>
        /// A later Loaded resolves the view again and resubscribes, so load and unload can repeat.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_tableView == null)
                return;
            WeakEventManager<TableView, KeyEventArgs>.RemoveHandler(_tableView, nameof(TableView.PreviewKeyDown), OnPreviewKeyDown);
            _tableView = null;
        }

        /// <summary>
        /// Set when a key is forwarded to a list box; the next key event that gets past the first
        /// two checks clears it and is otherwise left alone.
        /// </summary>
        private bool _handlingByAutoComplete = false;
        /// <summary>
        /// Handled is always set before the first await on each path, because routing has moved on
        /// once an await yields.
        /// </summary>
        private async void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is ListBox)
                return;
            // Tab and Enter typed in a TextBox inside an AutoComplete are consumed, so neither the
            // grid nor this behavior acts on them.
            if (e.Key is Key.Tab or Key.Enter)
            {
                var control = e.OriginalSource as TextBox;
                if (control?.FindParent<AutoComplete>() != null)
                {
                    e.Handled = true;
                    return;
                }
            }
            if (_handlingByAutoComplete)
            {
                _handlingByAutoComplete = false;
                return;
            }

            // Enter in a TextEdit that names its own target column jumps to that column in the
            // same row, opens its editor and selects the text.
            if (e.Key == Key.Enter)
            {
                if (e.OriginalSource is TextBox textBox)
                {
                    TextEdit textEdit = textBox.FindParent<TextEdit>();
                    if (textEdit != null)
                    {
                        var nextColumnName = DxMoveFocusBehaviorHelper.GetMoveFocusColumnName(textEdit);
                        if (!string.IsNullOrEmpty(nextColumnName))
                        {
                            // Handled is set before the column lookup, so if no column carries
                            // that name the key is consumed and the later Enter branch stops at
                            // its Handled check.
                            e.Handled = true;
                            var gridView = (e.OriginalSource as FrameworkElement)?.FindParent<GridControl>();
                            var column = gridView?.Columns.FirstOrDefault(x => x.Name == nextColumnName);
                            if (column != null)
                            {
                                gridView.CurrentColumn = column;
                                gridView.View.ShowEditor();
                                gridView.View.ActiveEditor?.SelectAll();
                                return;
                            }
                        }
                    }
                }
            }

            // Row-level Enter: move one data row down, switch to NextRowFocusColumnName and focus
            // that cell's editor.
            if (e.Key == Key.Enter && !string.IsNullOrEmpty(NextRowFocusColumnName))
            {
                if (HandleByAutoComplete(e))
                    return;
                if (e.Handled)
                    return;

                MoveFocus(Key.Down);
                e.Handled = true;

                // The grid is the nearest GridControl above the key's source, not necessarily
                // AssociatedObject.
                var gridView = (e.OriginalSource as FrameworkElement)?.FindParent<GridControl>();
                var column = gridView?.Columns.FirstOrDefault(x => x.Name == NextRowFocusColumnName);
                if (column != null)
                {
                    gridView.CurrentColumn = column;
                    if (Keyboard.FocusedElement is FrameworkElement focusedControl)
                    {
                        var mainInput = GetInputElement<TextBox>(focusedControl) as FrameworkElement;
                        mainInput ??= GetInputElement<TextEdit>(focusedControl);
                        await Task.Delay(150);
                        mainInput?.Focus();
                    }
                }
                return;
            }

            // Up and Down without modifiers try, in order, the source TextBox, the source
            // TextEdit, a TextBox inside the source, then a TextEdit inside the source; each try
            // sets Handled, so the later ones are skipped.
            if (e.Key is Key.Up or Key.Down && Keyboard.Modifiers == ModifierKeys.None)
            {
                if (HandleByAutoComplete(e))
                    return;
                if (e.Handled)
                    return;

                var byText = await HandleByTextBox(e);
                if (!byText && e.Handled is false)
                    byText = await HandleByTextEdit(e);
                if (!byText && e.Handled is false)
                {
                    var editBox = GetInputElement<TextBox>(e.OriginalSource as FrameworkElement);
                    if (editBox != null)
                    {
                        byText = await HandleByTextBox(e, editBox);
                    }
                }
                if (!byText && e.Handled is false)
                {
                    var numericControl = GetInputElement<TextEdit>(e.OriginalSource as FrameworkElement);
                    if (numericControl != null)
                    {
                        byText = await HandleByTextEdit(e, numericControl);
                    }
                }
                // Reached only when the source holds no usable editor: move the row, then focus
                // and select the first TextBox, or else TextEdit, in the new focused element.
                if (e.Handled is false && byText is false)
                {
                    e.Handled = true;
                    MoveFocus(e.Key);
                    var inputElement = GetInputElement<TextBox>(Keyboard.FocusedElement as FrameworkElement);
                    if (inputElement != null)
                    {
                        await Task.Delay(150);
                        inputElement.Focus();
                        await Task.Delay(50);
                        inputElement.SelectAll();
                    }
                    else
                    {
                        var inputNumeric = GetInputElement<TextEdit>(Keyboard.FocusedElement as FrameworkElement);
                        if (inputNumeric != null)
                        {
                            await Task.Delay(150);
                            inputNumeric.Focus();
                            await Task.Delay(50);
                            inputNumeric.SelectAll();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true without setting Handled when the caret can still move within a multi-line
        /// text, leaving the key to the TextBox; otherwise moves the row and returns false with
        /// Handled set.
        /// </summary>
        private async Task<bool> HandleByTextBox(KeyEventArgs e, TextBox control = null)
        {
            if (control == null && e.OriginalSource is TextBox textBox)
                control = textBox;
            if (control == null)
                return false;

            // Fully selected text, including empty text where both are empty, always moves the
            // row.
            if (control.SelectedText != control.Text)
            {
                if (e.Key == Key.Down)
                {
                    // Example: text "ab\ncd" has LineCount 2 and the last line starts at index 3;
                    // Down with caret at 1 stays in the box, while caret at 4 moves the row.
                    var lastLineFirstChar = control.GetCharacterIndexFromLineIndex(control.LineCount - 1);
                    if (control.CaretIndex < lastLineFirstChar)
                        return true;
                }
                else if (e.Key == Key.Up && control.LineCount > 1)
                {
                    // Index of the second line's first character; Up with the caret at or after it
                    // stays in the box.
                    var lastLineFirstChar = control.GetCharacterIndexFromLineIndex(1);
                    if (control.CaretIndex >= lastLineFirstChar)
                        return true;
                }
            }

            e.Handled = true;
            var selectedTextBox = OnPreviewKeyDownInternal(e, control);
            if (selectedTextBox != null)
            {
                await Task.Delay(150);
                selectedTextBox.Focus();
                await Task.Delay(50);
                selectedTextBox.SelectAll();
            }
            return false;
        }
        /// <summary>
        /// Returns true whenever a TextEdit is found, after marking the key handled and moving the
        /// row.
        /// </summary>
        private async Task<bool> HandleByTextEdit(KeyEventArgs e, TextEdit control = null)
        {
            if (control == null && e.OriginalSource is TextEdit textEdit)
                control = textEdit;
            if (control == null)
                return false;

            e.Handled = true;
            var selectedTextEdit = OnPreviewKeyDownInternal(e, control);
            if (selectedTextEdit != null)
            {
                await Task.Delay(150);
                selectedTextEdit.Focus();
                await Task.Delay(50);
                selectedTextEdit.SelectAll();
            }
            return true;
        }
        /// <summary>
        /// Returns null without moving when the element sits in an AutoComplete with an open
        /// drop-down, so the caller's key is consumed with no row change.
        /// </summary>
        private T OnPreviewKeyDownInternal<T>(KeyEventArgs e, T uiElement)
            where T : FrameworkElement
        {
            if (Exclude(uiElement))
                return null;
            MoveFocus(e.Key);
            return GetInputElement<T>(Keyboard.FocusedElement as FrameworkElement);
        }
        private static bool Exclude(DependencyObject uiElement)
        {
            var autoComplete = uiElement.FindParent<AutoComplete>();
            if (autoComplete != null)
            {
                if (autoComplete.IsDropDownOpen)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Picks the first descendant of type T that is visible, focusable and hit-test visible;
        /// null when the start element is null or none qualify.
        /// </summary>
        private static T GetInputElement<T>(FrameworkElement cellToFocus)
            where T : FrameworkElement
        {
            var allEditors = cellToFocus?.FindVisualChildren<T>(false)?.ToList();
            if (allEditors == null)
                return null;
            return allEditors.FirstOrDefault(x => x.Visibility == Visibility.Visible && x.Focusable && x.IsHitTestVisible);
        }
        /// <summary>
        /// Only Key.Down moves forward; any other key, including Up, moves to the previous row.
        /// </summary>
        private void MoveFocus(Key key)
        {
            if (key == Key.Down)
            {
                GridCommands.MoveNextRow.Execute(AssociatedObject, null);
                // Group footer rows and hidden group sub-rows are stepped over while the grid can
                // still move, so focus lands on visible data rows where one exists.
                while (AssociatedObject.SelectedItem is IGroupFooterItem || AssociatedObject.SelectedItem is IGroupSubItem { IsHidden: true })
                {
                    var previousItem = AssociatedObject.SelectedItem;
                    GridCommands.MoveNextRow.Execute(AssociatedObject, null);
                    // If the command leaves the same item selected, the grid is at its end, so the
                    // loop stops even on a footer or hidden row.
                    if (ReferenceEquals(previousItem, AssociatedObject.SelectedItem))
                        break;
                }
            }
            else
            {
                GridCommands.MovePrevRow.Execute(AssociatedObject, null);
                while (AssociatedObject.SelectedItem is IGroupFooterItem || AssociatedObject.SelectedItem is IGroupSubItem { IsHidden: true })
                {
                    var previousItem = AssociatedObject.SelectedItem;
                    GridCommands.MovePrevRow.Execute(AssociatedObject, null);
                    if (ReferenceEquals(previousItem, AssociatedObject.SelectedItem))
                        break;
                }
            }
        }

        /// <summary>
        /// True means the key belongs to the AutoComplete or its list; an open drop-down returns
        /// true without setting Handled so the key continues to it.
        /// </summary>
        private bool HandleByAutoComplete(KeyEventArgs e)
        {
            var autoComplete = (e.OriginalSource as FrameworkElement)?.FindParent<AutoComplete>();
            if (autoComplete != null)
            {
                if (autoComplete.IsDropDownOpen)
                    return true;
            }
            var listBox = (e.OriginalSource as FrameworkElement)?.FindParent<ListBox>() ?? e.OriginalSource as ListBox;
            if (listBox != null)
            {
                _handlingByAutoComplete = true;
                // A fresh PreviewKeyDown with the same device, timestamp and key is raised on the
                // list box, with the list box's presentation source as input source.
                var newEventArgs = new KeyEventArgs(e.KeyboardDevice, PresentationSource.FromDependencyObject(listBox), e.Timestamp, e.Key)
                {
                    RoutedEvent = Keyboard.PreviewKeyDownEvent
                };
                listBox.RaiseEvent(newEventArgs);
                e.Handled = true;
                return true;
            }
            return false;
        }
    }
}
