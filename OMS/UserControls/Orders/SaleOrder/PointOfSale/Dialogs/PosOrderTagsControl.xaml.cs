/*
 * Code-behind for a tag-editing list in which each tag is an item containing a text box. Pressing
 * Enter in the new-tag box asks the PointOfSaleNotesDialogViewModel to add a tag. Tab inside the
 * list does one of two things: if the focused tag is empty and other tags remain, it removes that
 * tag from the bound collection; otherwise, after a short delay, it moves focus to the next item's
 * text box. The add button only moves focus back to the new-tag box.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Input;
using NLog;
using OMS.View.Core.Extensions;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs
{
    public partial class PosOrderTagsControl
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();

        public PosOrderTagsControl()
        {
            InitializeComponent();
        }

        private void NetTagTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter reaches AddTag, and only when the DataContext is the notes dialog view
            // model; otherwise the call is skipped.
            if(e.Key != Key.Enter) return;
            if(!(sender is TextBox)) return;

            (DataContext as PointOfSaleNotesDialogViewModel)?.AddTag();
        }
        
        private async void ListBox_KeyUp(object sender, KeyEventArgs e)
        {
            if(e.Key != Key.Tab) return;
            if(!(sender is TextBox)) return;

            var listBoxItem = listBox
                .FindVisualChildren<ListBoxItem>()
                .FirstOrDefault(item => item.IsKeyboardFocusWithin);

            // An empty tag is removed only while more than one item exists, so the last remaining
            // item is never deleted this way.
            if (listBoxItem is { DataContext: string text } &&
                text == string.Empty &&
                listBox.Items.Count > 1)
            {
                Log.Info($@"Delete Empty Tag At: #{listBox.SelectedIndex}");
                if (listBox.ItemsSource is not ObservableCollection<string> collection)
                    return;

                // The index comes from the focused container, not from SelectedIndex, which is
                // only logged.
                collection.RemoveAt(listBox.ItemContainerGenerator.IndexFromContainer(listBoxItem));
            }
            else
            {
                Log.Info($@"Focus To Next Text Box #{listBox.SelectedIndex}");

                // The continuation runs on the captured synchronization context so it can touch
                // the list box; the task is discarded, so the handler does not wait for it.
                _ = Task.Delay(100).ContinueWith(_ =>
                {
                    var index = listBox.Items.IndexOf(listBoxItem?.DataContext);

                    // -1 means there was no focused item or its value is not in Items; Count - 2
                    // makes index + 1 the last item, e.g. 4 items gives index 2, which focuses
                    // item 3.
                    if (index == -1)
                    {
                        index = listBox.Items.Count - 2;
                    }

                    var lbi = listBox.FindVisualChildren<ListBoxItem>().ToList();
                    // If no container exists after the current one, focus stays where it is.
                    if (lbi.Count > index + 1)
                    {
                        var myListBoxItem = lbi[index + 1];
                        if (myListBoxItem is not null)
                        {
                            var textBox = myListBoxItem
                                .FindVisualChildren<TextBox>()
                                .FirstOrDefault();
                            textBox?.Focus();
                            listBox.ScrollIntoView(listBox.SelectedItem);
                        }
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private void ButtonAddTag_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            NewTagTextBox.Focus();
        }
    }
}
