/*
 * Handles keys for a tag list. Enter in the new-tag box asks the OrderNotesEditViewModel from the
 * DataContext to add a tag. Tab or Enter inside a list item moves focus to the text box of the
 * next item.
 */
using MireDex.Client;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Notes;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for OrderTagsControl.xaml
    /// </summary>
    public partial class OrderTagsControl : UserControl
    {
        public OrderTagsControl()
        {
            InitializeComponent();
        }

        private void NetTagTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter)
            {
                return;
            }
            if (sender is not TextBox box) return;
            if (DataContext is not OrderNotesEditViewModel viewModel) return;
            viewModel.AddTag();
        }

        private async void ListBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (!(e.Key == Key.Tab || e.Key == Key.Enter))
            {
                return;
            }

            var listBoxItem = ItemsControl.ContainerFromElement(listBox, (DependencyObject)sender) as ListBoxItem;
            if (listBoxItem == null)
            {
                return;
            }
            // The lookup is deferred past the current key event, and the continuation runs on the
            // UI synchronization context because it touches controls.
            await Task.Delay(1).ContinueWith(te=>
            {
                var index = listBox.Items.IndexOf(listBoxItem.DataContext);
                if (index == -1)
                {
                    // When the item is no longer in Items, the fallback Count - 2 makes the focus
                    // target Count - 1, the last item. For example, 5 items give index 3, so item
                    // 4 is focused.
                    index = listBox.Items.Count -2;
                }
                var focusChildren = listBox.FindVisualChildren<ListBoxItem>(false).ToList();
                // Focus moves only when a following container exists, so Tab or Enter on the last
                // item does nothing here.
                if (focusChildren.Count > index + 1)
                {

                    var listFocusChildren = focusChildren[index + 1].FindVisualChildren<TextBox>(false)?.FirstOrDefault();
                    listFocusChildren?.Focus();
                    listBox.ScrollIntoView(listBox.SelectedItem);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }

        private void ButtonAddTag_OnClick(object sender, RoutedEventArgs e)
        {
            NewTagTextBox.Focus();
        }
    }
}
