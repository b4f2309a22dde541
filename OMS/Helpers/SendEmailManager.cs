/*
 * Opens the send-email and invite-customer dialogs through the navigation explorer and returns
 * each dialog's boolean output.
 */
using OMS.Core.Managers.Interfaces;
using OMS.Navigation;

namespace OMS.Helpers
{
    public class SendEmailManager : ISendEmailManager
    {
        private readonly NavigationExplorer _navigationExplorer;

        public SendEmailManager(NavigationExplorer navigationExplorer)
        {
            _navigationExplorer = navigationExplorer;
        }

        public bool ShowSendEmailDialog()
        {
            return _navigationExplorer.ShowSendEmailDialog().GetOutputResult<bool>();
        }

        public bool ShowSendInviteCustomerEmailDialog()
        {
            return _navigationExplorer.ShowSendInviteCustomerEmailDialog().GetOutputResult<bool>();
        }
    }
}
