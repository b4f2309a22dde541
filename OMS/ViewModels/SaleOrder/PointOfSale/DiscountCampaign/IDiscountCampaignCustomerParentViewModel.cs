/*
 * Parent of discount campaign customer rows, with hooks for selection changes, adding customers
 * and command refresh.
 */
using OMS.Utils;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign;

public interface IDiscountCampaignCustomerParentViewModel
{
    #region Properties

    ObservableRangeCollection<DiscountCampaignCustomerViewModel> Customers { get; set; }

    #endregion

    #region Methods

    void CustomerSelectionChanged();

    void CheckAddNewCustomer();

    void RaiseCanExecuteChanged();

    /// <summary>
    /// Coupon validation resolves to a bool; campaign, customer and item are optional and default
    /// to null.
    /// </summary>
    Task<bool> ValidateCoupon(string couponNumber, DiscountCampaignViewModel campaign = null, DiscountCampaignCustomerViewModel customer = null, DiscountCampaignItemViewModel item = null);

    #endregion
}
