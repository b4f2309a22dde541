/*
 * Holds an NLog logger looked up by the name given at construction.
 */
using NLog;

namespace OMS.Shared.Common.Helpers
{
    public class LoggerFactory
    {
        private readonly string _name;


        public LoggerFactory(string name)
        {
            _name = name;
            Initialize();
        }

        public Logger Logger { get; protected set; }

        protected virtual Logger Create(string name)
        {
            return LogManager.GetLogger(name);
        }

        /// <summary>
        /// Called from the constructor, so an override of Create runs before a subclass constructor
        /// body has set its own fields.
        /// </summary>
        protected void Initialize()
        {
            Logger = Create(_name);
        }
    }
}
