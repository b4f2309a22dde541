using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Payments
{
    /// <summary>
    /// View model of the merchant payment, resolved by the locator (DependencyLocator.MerchantPayment).
    /// </summary>
    public class MerchantPaymentViewModel : BaseViewModel
    {
        public MerchantPaymentViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }
    }
}
