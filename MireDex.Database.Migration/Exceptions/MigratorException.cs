/*
 * Exception type raised with a message, optionally wrapping the underlying exception that caused
 * it.
 */
using System;

namespace MireDex.Database.Migration.Exceptions
{
    public class MigratorException : ApplicationException
    {
        public MigratorException(string message) : base(message)
        { }

        public MigratorException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
