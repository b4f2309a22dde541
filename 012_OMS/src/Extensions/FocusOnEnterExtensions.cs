using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using OMS.View.Core.Controls.AutoComplete;
using OMS.View.Core.Extensions;

namespace OMS.Extensions
{
    /// <summary>
    /// Enter on a grid row moves selection to the next row and focuses the named element in it, or
    /// the alternative name if the first is disabled or hidden.
    /// </summary>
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
                // Subscribed on each name change, so a row given the name again handles Enter more
                // than once.
                element.KeyDown += OnRowKeyDown;
            }
        }

        /// <summary>
        /// async void because FocusAndOpen is awaited; exceptions after the first await are not
        /// seen by the key event caller.
        /// </summary>
        private static async void OnRowKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Handled == false && e.Key == Key.Enter)
            {
                var row = sender as DataGridRow;
                if (row != null)
                {
                    // Marked handled up front so the DataGrid does not also move its own selection
                    // on Enter.
                    e.Handled = true;
                    var presenter = row.FindParent<DataGridRowsPresenter>();
                    var index = presenter.Children.IndexOf(row);
                    // On the last row nothing happens but the key stays handled.
                    if (presenter.Children.Count > index + 1)
                    {
                        var grid = presenter.FindParent<DataGrid>();

                        grid.SelectedIndex = index + 1;
                        // Uses presenter children, which are the realised rows only; with
                        // virtualisation, index here is a position among them, not necessarily the
                        // item index.
                        var newRow = (DataGridRow)presenter.Children[index + 1];

                        var uie = newRow.FindChild(GetElementForFocusName(row));
                        var alternativeUie= newRow.FindChild(GetAlternativeElementForFocusName(row));
                        // uie is dereferenced without a null check, unlike the alternative, so the
                        // primary name must exist in every row.
                        if (uie.IsEnabled && uie.Visibility == Visibility.Visible)
                        {
                            if (uie is AutoComplete element)
                            {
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
                            // Neither target can take focus, so Enter is released for normal
                            // handling, though the selection has already moved.
                            e.Handled = false;
                        }
                    }
                }
            }
        }
    }
}
