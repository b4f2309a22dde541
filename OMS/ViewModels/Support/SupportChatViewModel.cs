using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Support
{
    /// <summary>
    /// View model of the support chat window (SupportChat), registered in the settings module.
    /// </summary>
    public class SupportChatViewModel : BaseViewModel
    {
        public SupportChatViewModel(NavigationManager navigationManager,
                                    Messenger messenger,
                                    ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }
    }
}
