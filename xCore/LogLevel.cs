/*
 * Logging severities from Trace up to Fatal, with Off last.
 */
namespace xCore
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
        Off
    }
}
