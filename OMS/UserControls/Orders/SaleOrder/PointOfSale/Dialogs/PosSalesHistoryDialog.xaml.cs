using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// The sales history of a point-of-sale line; its buttons come from the dialog and hand the
/// dialog's model back with the status of the button clicked.
/// </summary>
public partial class PosSalesHistoryDialog : BaseDialogContent<object>
{
    public PosSalesHistoryDialog()
    {
        InitializeComponent();
    }

    public override async Task InitializeAsync(object param)
    {
        await base.InitializeAsync(param);
        DataContext = DialogContainer?.DialogModel;
        ButtonsPanel.ItemsSource = DialogContainer?.Buttons;
    }

    private void DialogButton_Click(object sender, RoutedEventArgs e)
    {
        if ((sender as FrameworkElement)?.DataContext is not DialogButton button)
        {
            return;
        }

        if (DataContext is SalesHistoryViewModel model && button.StatusName is OrderItemSelectStatuses status)
        {
            model.Status = status;
        }

        if (button.CloseAfterClick)
        {
            DialogContainer.SetResult(DataContext);
        }
    }

    /// <summary>
    /// A choice made with a button that leaves the dialog open is handed back when the dialog is
    /// closed.
    /// </summary>
    public override void WindowClosing(object sender, CancelEventArgs e)
    {
        if (DataContext is SalesHistoryViewModel { Status: not OrderItemSelectStatuses.None })
        {
            DialogContainer.SetResult(DataContext);
        }
    }
}
