/*
 * Two exception types, Exception_InvalidCredential and AccessDeniedException, that add nothing
 * beyond passing their message to Exception.
 */
using System;

namespace xCore
{
    public class Exception_InvalidCredential : Exception
    {
        public Exception_InvalidCredential(string message) : base(message)
        {
        }
    }

    public class AccessDeniedException : Exception
    {
        public AccessDeniedException(string message) : base(message)
        {
        }
    }
}
