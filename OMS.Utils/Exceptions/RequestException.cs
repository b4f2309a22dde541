using System;
using System.Collections.Generic;

namespace OMS.Utils.Exceptions;

public class RequestException : Exception
{
    /// <summary>
    /// The parameterless constructor leaves ExceptionType at its default value.
    /// </summary>
    public RequestException()
    {
    }

    public RequestException(RequestExceptionType exceptionType) : this(exceptionType, null, null)
    {
    }

    public RequestException(RequestExceptionType exceptionType, string? message) : this(exceptionType, message, null)
    {
    }

    public RequestException(RequestExceptionType exceptionType, Exception? exception) : this(exceptionType, null, exception)
    {
    }

    public RequestException(RequestExceptionType exceptionType, string? message, Exception? exception) : base(message, exception)
    {
        ExceptionType = exceptionType;
    }

    public RequestExceptionType ExceptionType { get; set; }

    /// <summary>
    /// Set after construction; none of the constructors fill it.
    /// </summary>
    public bool IsContractLockBlocked { get; set; }

    public IReadOnlyDictionary<string, string>? Errors { get; set; }

    /// <summary>
    /// Returns false when Errors is null.
    /// </summary>
    public bool HasError(string errorKey) => Errors?.ContainsKey(errorKey) == true;

    /// <summary>
    /// The typed description of the error, when one was attached to the exception (for example
    /// the out-of-scheduling answer of the scheduling calls); null otherwise.
    /// </summary>
    public object? ExceptionInfo { get; set; }

    /// <summary>
    /// The known error the server answered with, read from its error keys; None when it named
    /// none of them.
    /// </summary>
    public ErrorCode ErrorCode => HasError(nameof(Exceptions.ErrorCode.CustomerOnHoldMode)) ? Exceptions.ErrorCode.CustomerOnHoldMode : Exceptions.ErrorCode.None;
}
