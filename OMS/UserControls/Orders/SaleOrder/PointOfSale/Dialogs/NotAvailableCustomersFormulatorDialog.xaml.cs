using System.Threading.Tasks;
using System.Windows;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

/// <summary>
/// Lists why the order would be put on hold; OK puts it on hold for those reasons, Cancel does
/// not.
/// </summary>
public partial class NotAvailableCustomersFormulatorDialog : BaseDialogContent<HoldOnWarningOptionsModel>
{
    public NotAvailableCustomersFormulatorDialog()
    {
        InitializeComponent();
    }

    public override async Task InitializeAsync(HoldOnWarningOptionsModel param)
    {
        await base.InitializeAsync(param);
        DataContext = param;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(MessageBoxResult.OK);
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
    {
        DialogContainer.SetResult(MessageBoxResult.Cancel);
    }
}
