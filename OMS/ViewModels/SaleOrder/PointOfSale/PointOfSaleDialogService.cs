using OMS.UserControls.Orders.SaleOrder.PointOfSale.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// Shows the point-of-sale dialogs that hand back a count of what was chosen.
/// </summary>
public class PointOfSaleDialogService
{
    /// <summary>
    /// Shows the discount campaign dialog for the order of the given choice and returns 1 when a
    /// campaign was chosen or the order's campaign removed, which becomes the choice's campaign, and 0 when the
    /// dialog was cancelled or skipped, or accepted with none picked on an order that had none. The dialog content initializes synchronously,
    /// so its task has completed once the modal window has closed.
    /// </summary>
    public int ShowViewModalResult(SelectDiscountCampaignOrderViewModel viewModel)
    {
        var input = new PointOfSaleDiscountCampaignDialogModel
        {
            SelectedCampaign = viewModel.DiscountCampaign,
            CustomerId = viewModel.Customer?.Id ?? 0,
            CustomerTypeId = viewModel.Customer?.CustomerTypeId,
            IsAnonymousCustomer = viewModel.Customer?.IsAnonymous ?? false,
            Total = viewModel.Total,
            Qty = viewModel.Qty,
            OrderItems = viewModel.OrderItems
        };

        var result = new DialogControl<object>(typeof(PointOfSaleDiscountCampaignDialog))
            .ShowDialog(input, OMS.Resources.Dictionary.t_Discount)
            .GetAwaiter()
            .GetResult();
        return Chosen(viewModel, result);
    }

    /// <summary>The count of what the dialog's close chose for the order, whose campaign it sets where it chose one.</summary>
    private static int Chosen(SelectDiscountCampaignOrderViewModel viewModel, object result)
    {
        // A removal (or an Accept with no campaign left picked) of the order's campaign is a choice too: the campaign
        // becomes none, and the caller clears its discounts. An Accept with none picked on an order that had none is not.
        if (result is PointOfSaleDiscountCampaignDialogResult { Skipped: false } dialogResult
            && (dialogResult.Remove ? null : dialogResult.SelectedCampaign) is var campaign && (campaign != null || viewModel.DiscountCampaign != null))
        {
            viewModel.DiscountCampaign = campaign;
            return 1;
        }

        return 0;
    }
}
