/*
 * Kinds of request failure a caller can tell apart, with None meaning no failure.
 */
namespace OMS.Utils.Exceptions;

public enum RequestExceptionType
{
    None,
    InternalServerError,
    ConnectionFailed,
    TimeoutException,
    UnauthorizedException,
    SocketException,
    BadRequest,

    /// <summary>
    /// These explicit values continue the implicit count, so BadRequest is 6.
    /// </summary>
    LockedByExternal = 7,
    ApplicationException = 8,
}
