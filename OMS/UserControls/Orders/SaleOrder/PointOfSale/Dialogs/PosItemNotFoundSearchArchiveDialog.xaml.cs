/*
 * Code-behind for a dialog that puts focus into its search box a short moment after the dialog
 * loads.
 */
using OMS.View.Core.Controls.Dialog;

using System.Windows;
using System.Windows.Input;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PosItemNotFoundSearchArchiveDialog : BaseDialogContent<object>
{
    public PosItemNotFoundSearchArchiveDialog()
    {
        InitializeComponent();
        Loaded += OnLoaded;
    }

    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The 150 ms wait runs before focusing. The continuation uses the UI synchronization
        // context so that Focus and Keyboard.Focus run on the dispatcher thread.
        await Task.Delay(150).ContinueWith(_ =>
        {
            SearchTextBox.Focus();
            Keyboard.Focus(SearchTextBox);
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }
}
