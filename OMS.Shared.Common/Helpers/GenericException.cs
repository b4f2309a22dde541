using System;

namespace OMS.Shared.Common.Helpers
{
    /// <summary>
    /// An error a process stops on, with a message for the user and details for the log.
    /// </summary>
    public class GenericException : Exception
    {
        public GenericException(string message, string details)
            : base(message)
        {
            Details = details;
        }

        public string Details { get; }

        public static void Raise(string message, string details)
        {
            throw new GenericException(message, details);
        }
    }
}
