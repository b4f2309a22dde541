/*
 * Makes Enter in a DataGrid row move to the next row and focus a named element there. Setting
 * ElementForFocusName on a row hooks its KeyDown. On Enter, the handler selects the next item and
 * scrolls to it, then looks in the new row for the element named by the old row's
 * ElementForFocusName, or failing that its AlternativeElementForFocusName, and focuses it; an
 * AutoComplete is also opened. If neither element can take focus, the key is left unhandled.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;

namespace OMS.Extensions
{
    public static class FocusOnEnterExtensions
    {
        public static readonly DependencyProperty ElementForFocusNameProperty = DependencyProperty.RegisterAttached(
        "ElementForFocusName", typeof(string),
        typeof(FocusOnEnterExtensions),
        new PropertyMetadata((string)null, OnElementForFocusNameChanged));

        public static void SetElementForFocusName(UIElement element, string value)
        {
            element.SetValue(ElementForFocusNameProperty, value);
        }

        public static string GetElementForFocusName(UIElement element)
        {
            return (string)element.GetValue(ElementForFocusNameProperty);
        }

        /// <summary>
        /// Registered without a callback; it is only read when Enter is pressed.
        /// </summary>
        public static readonly DependencyProperty AlternativeElementForFocusNameProperty = DependencyProperty.RegisterAttached(
        "AlternativeElementForFocusName", typeof(string),
        typeof(FocusOnEnterExtensions));

        public static void SetAlternativeElementForFocusName(UIElement element, string value)
        {
            element.SetValue(AlternativeElementForFocusNameProperty, value);
        }

        public static string GetAlternativeElementForFocusName(UIElement element)
        {
            return (string)element.GetValue(AlternativeElementForFocusNameProperty);
        }

        private static void OnElementForFocusNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is DataGridRow element)
            {
                // Unsubscribed first, so a row given the name again still handles Enter once.
                element.KeyDown -= OnRowKeyDown;
                element.KeyDown += OnRowKeyDown;
            }
        }

        private static async void OnRowKeyDown(object sender, KeyEventArgs e)
        {
            // Events already handled are skipped, so a control inside the row that used Enter
            // itself keeps it.
            if (e.Handled == false && e.Key == Key.Enter)
            {
                var row = sender as DataGridRow;
                if (row != null)
                {
                    // Marked handled before any work, so on the last row, where there is no next
                    // item, Enter stays handled and nothing else happens.
                    e.Handled = true;
                    // The grid is reached through the rows presenter that hosts the row.
                    var presenter = row.FindParent<DataGridRowsPresenter>();
                    var grid = presenter.FindParent<DataGrid>();
                    // Example: a row at index 3 of 5 items gives 5 > 4, so item 4 is selected; a
                    // row at index 4 gives 5 > 5, which is false, so nothing moves.
                    var index = grid.ItemContainerGenerator.IndexFromContainer(row);
                    if (grid.Items.Count > index + 1)
                    {
                        grid.SelectedIndex = index + 1;
                        // The next item is scrolled into view so its row is realised under
                        // virtualisation before its container is looked up by item index.
                        grid.ScrollIntoView(grid.Items[index + 1]);
                        // Forcing layout makes the grid generate the container for the item just
                        // scrolled to, so ContainerFromIndex can return it.
                        grid.UpdateLayout();
                        var newRow = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index + 1);

                        // Both names are read from the row Enter was pressed in, not from the new
                        // row.
                        var uie = newRow.FindChild(GetElementForFocusName(row));
                        var alternativeUie= newRow.FindChild(GetAlternativeElementForFocusName(row));
                        // A row without the primary name falls through to the alternative.
                        if (uie != null && uie.IsEnabled && uie.Visibility == Visibility.Visible)
                        {
                            if (uie is AutoComplete element)
                            {
                                // The handler is async void, so the event returns at this await;
                                // e.Handled was already set before it.
                                await element.FocusAndOpen();
                            }
                            else uie.Focus();
                        }
                        else if (alternativeUie != null && alternativeUie.IsEnabled && alternativeUie.Visibility == Visibility.Visible)
                        {
                            if (alternativeUie is AutoComplete element)
                            {
                                await element.FocusAndOpen();
                            }
                            else
                            {
                                FocusManager.SetFocusedElement(alternativeUie, alternativeUie);
                                alternativeUie.Focus();
                            }
                        }
                        else
                        {
                            // Handed back as unhandled so other handlers can still act on Enter.
                            e.Handled = false;
                        }
                    }
                }
            }
        }
    }
}
