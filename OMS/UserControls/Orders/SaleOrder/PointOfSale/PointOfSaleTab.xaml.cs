/*
 * Code-behind for the point-of-sale tab that connects keyboard, mouse and focus events from the
 * item grid, scan box and customer phone box to the PointOfSaleViewModel held in DataContext.
 * Handlers are attached in OnLoaded and detached in OnUnloaded, so they are active only while the
 * control is loaded. Delete removes the current item. Tab moves focus from the phone box to the
 * scan box to the item search box, and leaving the grid hands focus back through ResetFocus. Focus
 * changes on the rep and customer fields are reported to the view model, and public handlers
 * toggle the info popups.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Utils;
using DevExpress.Xpf.Core.Native;
using DevExpress.Xpf.Grid;
using OMS.Domain.Enums;
using OMS.ViewModels.SaleOrder.PointOfSale;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale;

public partial class PointOfSaleTab : UserControl
{
    /// <summary>
    /// Defaults to ControlState.Open, and the CLR setter below writes it only through
    /// CheckControlState.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(nameof(State), typeof(ControlState), typeof(PointOfSaleTab),
            new PropertyMetadata(ControlState.Open));

    public PointOfSaleTab()
    {
        InitializeComponent();

        // Pairing subscriptions with Loaded and Unloaded keeps exactly one handler per event each
        // time the control is loaded again after being unloaded.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    public ControlState State
    {
        get => (ControlState)GetValue(StateProperty);
        set => CheckControlState(value);
    }

    private void CheckControlState(ControlState value)
    {
        // Only a real transition writes the dependency property.
        if (State == value)
            return;

        SetValue(StateProperty, value);
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        ItemsGrid.SelectedItemChanged += Grid_SelectedItemChanged;
        ItemsGrid.PreviewKeyDown += ItemsGrid_PreviewKeyDown;
        ItemsGrid.KeyUp += ItemsGrid_KeyUp;
        ItemsGrid.MouseLeftButtonDown += ItemsGrid_MouseLeftButtonDown;
        // Both text-box handlers are attached to PreviewKeyDown despite their names, so they see
        // Delete and Tab before the text box acts on them.
        ScanItemsTxt.PreviewKeyDown += ScanItemsTxt_KeyUp;
        SearchCustomerPhoneTxt.PreviewKeyDown += SearchCustomerPhoneTxt_KeyUp;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        ItemsGrid.SelectedItemChanged -= Grid_SelectedItemChanged;
        ItemsGrid.PreviewKeyDown -= ItemsGrid_PreviewKeyDown;
        ItemsGrid.KeyUp -= ItemsGrid_KeyUp;
        ItemsGrid.MouseLeftButtonDown -= ItemsGrid_MouseLeftButtonDown;
        ScanItemsTxt.PreviewKeyDown -= ScanItemsTxt_KeyUp;
        SearchCustomerPhoneTxt.PreviewKeyDown -= SearchCustomerPhoneTxt_KeyUp;
    }

    /// <summary>
    /// Tab from the phone box moves focus to the scan box and selects its text. Marking the key
    /// handled stops the default Tab navigation from moving focus anywhere else.
    /// </summary>
    private void SearchCustomerPhoneTxt_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Tab)
        {
            ScanItemsTxt.Focus();
            Keyboard.Focus(ScanItemsTxt);
            ScanItemsTxt.SelectAll();
            e.Handled = true;
        }
    }

    private void ScanItemsTxt_KeyUp(object sender, KeyEventArgs e)
    {
        // Delete removes the current line item instead of editing the scan text. The key is marked
        // handled even when DataContext is not the view model, so the text box never receives it.
        if (e.Key == Key.Delete)
        {
            if (DataContext is PointOfSaleViewModel viewModel)
            {
                viewModel.RemoveItemCommand.Execute();
            }

            e.Handled = true;

            return;
        }

        if (e.Key == Key.Tab)
        {
            ItemsCbx.TbxSearch.Focus();
            Keyboard.Focus(ItemsCbx.TbxSearch);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Unlike the preview handlers, this handler leaves Delete unhandled after removing the item.
    /// </summary>
    private void ItemsGrid_KeyUp(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            if (DataContext is not PointOfSaleViewModel viewModel)
            {
                return;
            }

            viewModel.RemoveItemCommand.Execute();
            return;
        }
    }

    private void ItemsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // Enter returns focus through the view model but is not marked handled, so the grid still
        // processes it.
        if (e.Key == Key.Enter)
        {
            if (DataContext is PointOfSaleViewModel viewModel)
            {
                viewModel.ResetFocus(true);
            }
        }
        else if (e.Key == Key.Tab)
        {
            var grid = sender as GridControl;
            if (grid == null)
            {
                return;
            }

            var tableView = grid.View as TableView;
            if (tableView != null)
            {

                // Tab leaves the grid only from the last cell or from an empty grid. For example,
                // with 3 visible rows the focused handle must be 2 (2 + 1 == 3) and the current
                // column must be the last visible focusable one. Any other Tab is left to the
                // grid's own cell navigation.
                if ((grid.VisibleRowCount == tableView.FocusedRowHandle + 1 &&
                        grid.CurrentColumn == tableView.VisibleColumns.Last(x => x.AllowFocus)) || grid.VisibleRowCount == 0)
                {
                    if (DataContext is PointOfSaleViewModel viewModel)
                    {
                        viewModel.ResetFocus(true);
                    }

                    e.Handled = true;
                }
            }
        }
    }

    /// <summary>
    /// Whenever the selection changes, master rows for handles 0 through VisibleRowCount − 1 are
    /// collapsed, which closes any detail row opened for an earlier selection.
    /// </summary>
    private void Grid_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
    {
        for (var i = 0; i < ItemsGrid.VisibleRowCount; i++)
        {
            ItemsGrid.CollapseMasterRow(i);
        }
    }

    private async void ItemsGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Picks the first column whose AllowEditing is anything but True and whose header text is
        // not "Description". A null header formats as an empty string, so it passes the second
        // test.
        var firstEditableColumn = ItemsGrid.Columns.FirstOrDefault(x =>
            x.AllowEditing != DefaultBoolean.True &&
            $"{x.Header}" != "Description");
        var hitInfo = ItemsTableView.CalcHitInfo(e.OriginalSource as DependencyObject);

        if (hitInfo.InRowCell && hitInfo.Column.AllowEditing == DefaultBoolean.True)
        {
            // Both continuations run on the UI synchronization context because they touch WPF
            // elements. The 25 ms and then 50 ms delays run them after this click has been
            // processed and give the editor time to open.
            await Task.Delay(25).ContinueWith(x =>
            {
                ItemsGrid.CurrentColumn = firstEditableColumn;
                ItemsTableView.ShowEditor();
            }, TaskScheduler.FromCurrentSynchronizationContext());

            await Task.Delay(50).ContinueWith(x =>
            {
                // If PART_Editor is missing from the active editor or is not a TextEdit, nothing
                // is focused.
                var cell = LayoutHelper.FindElementByName(ItemsTableView.ActiveEditor, "PART_Editor");

                if (cell is not DevExpress.Xpf.Editors.TextEdit textEdit)
                {
                    return;
                }

                textEdit.Focus();
                Keyboard.Focus(textEdit);
                textEdit.SelectAll();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }

    /// <summary>
    /// Each click flips its popup between open and closed.
    /// </summary>
    public void OnHoldTogglePopup(object sender, RoutedEventArgs e)
    {
        OnHoldInfoPopup.IsOpen = !OnHoldInfoPopup.IsOpen;
    }

    public void LimitTogglePopup(object sender, RoutedEventArgs e)
    {
        LimitsInfoPopup.IsOpen = !LimitsInfoPopup.IsOpen;
    }

    public void MerchantInfoTogglePopup(object sender, RoutedEventArgs e)
    {
        MerchantInfoPopup.IsOpen = !MerchantInfoPopup.IsOpen;
    }

    public void PaymentInfoTogglePopup(object sender, RoutedEventArgs e)
    {
        PaymentInfoPopup.IsOpen = !PaymentInfoPopup.IsOpen;
    }

    private void RepCbx_OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (DataContext is PointOfSaleViewModel viewModel)
        {
            viewModel.ChangeIsRepFieldFocused(false);
        }
    }

    private void RepCbx_OnGotFocus(object sender, RoutedEventArgs e)
    {
        if (DataContext is PointOfSaleViewModel viewModel)
        {
            viewModel.ChangeIsRepFieldFocused(true);
        }
    }

    /// <summary>
    /// The customer combo box and the phone box share one focus flag in the view model, and either
    /// one losing focus clears it.
    /// </summary>
    private void CustomersCbx_OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (DataContext is PointOfSaleViewModel viewModel)
        {
            viewModel.ChangeIsSelectCustomerFieldFocused(false);
        }
    }

    private void SearchCustomerPhoneTxt_OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (DataContext is PointOfSaleViewModel viewModel)
        {
            viewModel.ChangeIsSelectCustomerFieldFocused(false);
        }
    }

    private void SearchCustomerPhoneTxt_OnGotFocus(object sender, RoutedEventArgs e)
    {
        if (DataContext is PointOfSaleViewModel viewModel)
        {
            viewModel.ChangeIsSelectCustomerFieldFocused(true);
        }
    }
}
