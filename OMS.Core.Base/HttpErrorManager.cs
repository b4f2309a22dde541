/*
 * Raises error messages on ShowMessage for subscribers to display. Each Show overload builds
 * ErrorMessageEventArgs and raises it with this manager as sender.
 */
using System;
using OMS.Core.Base;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Weak;
using OMS.Utils.Events;

namespace OMS.Core.Base;

public class HttpErrorManager
{
    public readonly FastSmartWeakEvent<EventHandler<ErrorMessageEventArgs>> ShowMessage =
        new FastSmartWeakEvent<EventHandler<ErrorMessageEventArgs>>();

    /// <summary>
    /// Sends the resource text Dictionary.m_GlogalHttpErrorMessage as a warning.
    /// </summary>
    public void Show()
    {
        ShowMessage.Raise(this, new ErrorMessageEventArgs(Dictionary.m_GlogalHttpErrorMessage, MessageType.Warning));
    }
    
    /// <summary>
    /// A custom text also defaults to a warning.
    /// </summary>
    public void Show(string message)
    {
        ShowMessage.Raise(this, new ErrorMessageEventArgs(message, MessageType.Warning));
    }
    
    public void Show(string message, MessageType messageType)
    {
        ShowMessage.Raise(this, new ErrorMessageEventArgs(message, messageType));
    }
}
