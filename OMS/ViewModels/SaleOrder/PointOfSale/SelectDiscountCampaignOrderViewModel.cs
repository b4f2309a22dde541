using OMS.Models.Shared.Customer;
using OMS.Models.Shared.DiscountCampaign;
using OMS.Remote.Services;

namespace OMS.ViewModels.SaleOrder.PointOfSale;

/// <summary>
/// The discount campaign chosen for a point-of-sale order: the order's customer and campaign, the
/// campaigns on offer and the one picked, whose coupon is checked before it becomes the order's.
/// </summary>
public class SelectDiscountCampaignOrderViewModel
{
    private readonly DiscountCampaignService _discountCampaignService;

    public SelectDiscountCampaignOrderViewModel(DiscountCampaignService discountCampaignService)
    {
        _discountCampaignService = discountCampaignService;
    }

    public CustomerShortDto Customer { get; set; }

    public DiscountCampaignShortModel DiscountCampaign { get; set; }

    public decimal Total { get; set; }

    public decimal Qty { get; set; }

    public List<PointOfSaleItemViewModel> OrderItems { get; set; }

    public IList<DiscountCampaignShortModel> DiscountCampaigns { get; } = new List<DiscountCampaignShortModel>();

    public DiscountCampaignShortModel SelectedDiscountCampaign { get; set; }

    /// <summary>
    /// The picked campaign becomes the order's when the customer may use its coupon.
    /// </summary>
    public async Task<bool> ValidateCoupon()
    {
        if (SelectedDiscountCampaign?.Id == null || Customer?.Id == null)
        {
            return false;
        }

        var result = await _discountCampaignService.CanUseCoupon(SelectedDiscountCampaign.Id.Value, Customer.Id.Value);
        if (result?.CanApply != true)
        {
            return false;
        }

        DiscountCampaign = SelectedDiscountCampaign;
        return true;
    }
}
