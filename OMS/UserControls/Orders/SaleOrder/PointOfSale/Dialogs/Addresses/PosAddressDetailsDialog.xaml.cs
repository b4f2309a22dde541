/*
 * Dialog content that receives an EditPosCustomerAddressesModel and loads it into the
 * point-of-sale addresses view model before running the base dialog initialization.
 */
using System.Threading.Tasks;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs.Addresses;

public partial class PosAddressDetailsDialog : BaseDialogContent<EditPosCustomerAddressesModel>
{
    public PosAddressDetailsDialog()
    {
        InitializeComponent();
    }

    public override async Task InitializeAsync(EditPosCustomerAddressesModel param)
    {
        var viewModel = this.GetViewModel<PointOfSaleAddressesViewModel>();
        // The view model is awaited first, so it holds the parameters by the time the base
        // initialization runs.
        await viewModel.InitParameters(param);
        await base.InitializeAsync(param);
    }
}
