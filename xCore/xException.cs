using System;

namespace xCore
{
    public class xException : Exception
    {
        /// <summary>
        /// The message is built through solvodexCore.F from the format string and the arguments.
        /// </summary>
        public xException(string messageFormat, params object[] args) : base(solvodexCore.F(messageFormat, args))
        {
        }
    }
}
