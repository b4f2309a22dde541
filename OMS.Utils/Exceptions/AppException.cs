using System;

namespace OMS.Utils.Exceptions;

/// <summary>
/// An error meant for the user: Message is the text to show and Title the optional caption
/// (callers fall back to their own caption when it is null).
/// </summary>
public class AppException : Exception
{
    public AppException(string message, string? title = null) : base(message)
    {
        Title = title;
    }

    public string? Title { get; }
}
