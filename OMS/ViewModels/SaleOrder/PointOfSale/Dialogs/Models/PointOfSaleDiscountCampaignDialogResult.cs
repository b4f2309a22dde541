/*
 * Returns the discount campaign dialog outcome as a chosen campaign plus Skipped and Remove flags.
 */
using OMS.Models.Shared.DiscountCampaign;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs.Models;

public class PointOfSaleDiscountCampaignDialogResult
{
    public DiscountCampaignShortModel SelectedCampaign { get; set; }

    public bool Skipped { get; set; }

    public bool Remove { get; set; }
}
