using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.SuggestPurchaseOrder
{
    /// <summary>
    /// View model of the suggest-stock date request, resolved by the locator (DependencyLocator.SuggestStockDateRequest).
    /// </summary>
    public class SuggestStockDateRequestViewModel : BaseViewModel
    {
        public SuggestStockDateRequestViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }
    }
}
