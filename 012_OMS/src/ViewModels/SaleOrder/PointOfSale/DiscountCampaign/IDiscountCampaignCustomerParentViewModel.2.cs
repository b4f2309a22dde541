using System.Threading.Tasks;
using OMS.Utils;

namespace OMS.ViewModels.SaleOrder.PointOfSale.DiscountCampaign
{
    public interface IDiscountCampaignCustomerParentViewModel
    {
        ObservableRangeCollection<DiscountCampaignCustomerViewModel> Customers { get; set; }

        void CustomerSelectionChanged();
        void CheckAddNewCustomer();
        void RaiseCanExecuteChanged();

        /// <summary>
        /// Only couponNumber is required; campaign, customer and item default to null, so callers
        /// pass only the context they have.
        /// </summary>
        Task<bool> ValidateCoupon(
            string couponNumber,
            DiscountCampaignViewModel campaign = null,
            DiscountCampaignCustomerViewModel customer = null,
            DiscountCampaignItemViewModel item = null);
    }
}
