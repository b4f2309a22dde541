using System;

namespace OMS.Remote.Services;

/// <summary>
/// The server refused a change because it would break one of its rules; the message is the
/// server's.
/// </summary>
public class ConstraintViolationException : Exception
{
    public ConstraintViolationException(string message) : base(message)
    {
    }
}

/// <summary>
/// The licence does not allow syncing with the accounting program. No client call raises it yet:
/// a sync the server refuses reaches the caller as ConstraintViolationException.
/// </summary>
public class LicenseSyncDisabledException : Exception
{
    public LicenseSyncDisabledException(string message) : base(message)
    {
    }
}
