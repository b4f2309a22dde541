/*
 * Routes the errors of a result to the notification manager, one Error call per error, and tells
 * the caller whether any were shown.
 */
namespace OMS.ViewModels.Core.Helpers
{
    using System;
    using OMS.Models.Shared.Base;
    using OMS.ViewModels.Core.Helpers.Interfaces;

    public class ErrorsResultProvider : IErrorsResultProvider
    {
        private readonly ISendNotificationManager _sendNotificationManager;

        public ErrorsResultProvider(ISendNotificationManager sendNotificationManager)
        {
            _sendNotificationManager = sendNotificationManager;
        }

        public bool ShowErrors(IErrorsResult result, Action<bool> wait = null)
        {
            // A null result, a null error list or an empty list shows nothing and returns false,
            // so the caller can carry on.
            if (result?.Errors == null || result.Errors.Count == 0)
            {
                return false;
            }
            
            foreach (var error in result.Errors)
            {
                _sendNotificationManager.Error(error);
            }

            // After the errors are sent, the optional callback is called with false.
            if (wait != null)
            {
                wait(false);
            }
            
            return true;
        }
    }
}
