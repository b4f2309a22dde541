/*
 * Code-behind for a dialog keyed by a long sale order id. The synchronous Initialize does nothing,
 * so all loading happens in InitializeAsync, which hands the id to the view model.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.CreateVendorCreditDialog;
using System.Threading.Tasks;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PointOfSaleCreateVendorCreditByReturnDialog
{
    public PointOfSaleCreateVendorCreditByReturnDialog()
    {
        InitializeComponent();
    }

    public override void Initialize(long param)
    {
    }

    public override async Task InitializeAsync(long param)
    {
        // The id is passed unchanged to InitBySaleOrderId, and the dialog's async initialization
        // waits until that call completes.
        await GetViewModel<PointOfSaleCreateVendorCreditDialogViewModel>()
            ?.InitBySaleOrderId(param);
    }
}
