using System;

namespace OMS.Utils.Exceptions;

/// <summary>
/// The server refused the request under its business rules (a bad request), as opposed to a
/// connection, timeout or server failure.
/// </summary>
public class DomainException : RequestException
{
    public DomainException(RequestExceptionType exceptionType, Exception? exception) : base(exceptionType, exception)
    {
    }
}
