/*
 * Event payload holding an error text and its MessageType, both set once by the constructor and
 * read-only to other classes.
 */
using System;
using OMS.Shared.Common.Enums;

namespace OMS.Utils.Events;

public class ErrorMessageEventArgs : EventArgs
{
    public ErrorMessageEventArgs(string message, MessageType messageType)
    {
        Message = message;
        MessageType = messageType;
    }

    public string Message { get; private set; }

    public MessageType MessageType { get; private set; }
}
