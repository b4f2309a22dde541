using System.Diagnostics;

namespace MireDex.Common.Logger
{
    /// <summary>
    /// Hands out the trace logger the migration runner writes its progress to.
    /// </summary>
    public interface ILoggerFactory
    {
        ITraceLogger TraceLogger { get; }
    }

    /// <summary>
    /// Messages are composite format strings filled with the arguments.
    /// </summary>
    public interface ITraceLogger
    {
        void WriteInfo(string message, params object[] args);

        void WriteWarning(string message, params object[] args);

        void WriteError(Exception exception, string message, params object[] args);
    }

    /// <summary>
    /// Writes through System.Diagnostics.Trace, so the listeners the application configures receive it.
    /// </summary>
    public class LoggerFactory : ILoggerFactory
    {
        public ITraceLogger TraceLogger { get; } = new TraceLogger();
    }

    public class TraceLogger : ITraceLogger
    {
        public void WriteInfo(string message, params object[] args)
        {
            Trace.TraceInformation(Format(message, args));
        }

        public void WriteWarning(string message, params object[] args)
        {
            Trace.TraceWarning(Format(message, args));
        }

        public void WriteError(Exception exception, string message, params object[] args)
        {
            Trace.TraceError(Format(message, args) + Environment.NewLine + exception);
        }

        private static string Format(string message, object[] args)
        {
            return args == null || args.Length == 0 ? message : string.Format(message, args);
        }
    }
}
