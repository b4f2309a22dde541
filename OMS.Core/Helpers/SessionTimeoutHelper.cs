using System.Threading.Tasks;
using System.Windows;
using MireDex.Common.IoC;
using OMS.Core.Base.Security;

namespace OMS.Core.Helpers
{
    /// <summary>
    /// Checks, before a change is sent to the server, that the user is still signed in. The session
    /// ends when the user is logged out (a 401 from the server logs the user out); the user is told
    /// and the caller skips its save.
    /// </summary>
    public static class SessionTimeoutHelper
    {
        public static Task<bool> ValidateAndNotifyAsync()
        {
            var securityManager = IocContainerProvider.Instance.Resolve<SecurityManager>();
            var isValid = securityManager.CurrentUser != null && !string.IsNullOrEmpty(securityManager.Token);
            if (!isValid)
            {
                MessageBox.Show("Your session has ended. Please sign in again.", "Session", MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return Task.FromResult(isValid);
        }
    }
}
