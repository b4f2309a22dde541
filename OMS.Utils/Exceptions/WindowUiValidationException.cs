using System;

namespace OMS.Utils;

/// <summary>
/// Raised when the input of a dialog window fails validation; dialogs catch it and stay open so the
/// user can correct the input.
/// </summary>
public class WindowUiValidationException : Exception
{
    public WindowUiValidationException()
    {
    }

    public WindowUiValidationException(string message)
        : base(message)
    {
    }
}
