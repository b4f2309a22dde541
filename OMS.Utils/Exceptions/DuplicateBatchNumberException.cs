using System;

namespace OMS.Utils.Exceptions;

/// <summary>
/// Thrown when a batch number is no longer unique; the message is the text (or resource key) to show.
/// </summary>
public class DuplicateBatchNumberException : Exception
{
    public DuplicateBatchNumberException(string message) : base(message)
    {
    }
}
