/*
 * Lets a notification view model receive its identifier; the default implementation does nothing.
 */
using System;

namespace OMS.View.Core.Controls.Notification;

public interface INotificationViewModel
{
    void SetNotificationIdentifier(Guid identifier)
    {
    }
}
