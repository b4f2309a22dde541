using System;
using System.Linq;

namespace OMS.Utils.Exceptions;

/// <summary>
/// Errors the server names by key in its answers.
/// </summary>
public enum ErrorCode
{
    None = 0,

    /// <summary>
    /// The order's customer is on hold, so nothing of it ships.
    /// </summary>
    CustomerOnHoldMode = 1,
}

/// <summary>
/// Reads the message to show of a failed server call.
/// </summary>
public static class ResponseExceptionExtensions
{
    /// <summary>
    /// The server's own error texts when it sent any, otherwise the exception's message.
    /// </summary>
    public static string GetResponseExceptionMessage(this Exception exception)
    {
        if (exception is RequestException { Errors.Count: > 0 } requestException)
        {
            return string.Join(Environment.NewLine, requestException.Errors.Values.Where(x => !string.IsNullOrWhiteSpace(x)));
        }

        return exception?.InnerException?.Message ?? exception?.Message;
    }
}
