/*
 * Code-behind for the discount campaign dialog. Initialize hands the input model and the dialog
 * itself to its view model, and once the control has loaded, keyboard focus moves to the coupon
 * text box.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;
using System.Windows;

namespace OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;

public partial class PointOfSaleDiscountCampaignDialog
{
    public PointOfSaleDiscountCampaignDialog()
    {
        InitializeComponent();
        // Focus is set in the Loaded handler because an element cannot take keyboard focus before
        // it is in the visual tree.
        Loaded += OnLoaded;
    }

    public override void Initialize(PointOfSaleDiscountCampaignDialogModel param)
    {
        var viewModel = GetViewModel<PointOfSaleDiscountCampaignDialogViewModel>();

        // If no view model of the expected type is found, the input is dropped and neither setter
        // runs.
        if (viewModel != null)
        {
            viewModel.SetInput(param);
            viewModel.SetOwner(this);
        }
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        CouponTb.Focus();
    }
}
