/*
 * Adds the logger-server target to an NLog configuration. The HTTP target is wrapped in a
 * buffering wrapper so that events are sent in batches. A catch-all rule routes every logger at or
 * above the minimum level to that wrapper, and the configuration is returned for chaining.
 */
using NLog;
using NLog.Config;
using NLog.Targets.Wrappers;
using NLog.Targets;
using MireDex.LoggerServer.NLogIntegration.Targets;

namespace MireDex.LoggerServer.NLogIntegration.Extensions;

public static class RegistrationTargetExtensions
{
    private const string BufferingWrapperName = "loggerServer";

    public static LoggingConfiguration RegistrationLoggerServerTarget(this LoggingConfiguration configuration,
        string clientKey,
        string url,
        string headerName,
        int flushTimeout = 100,
        LogLevel minLogLevel = null,
        string internalLoggerFile = null,
        string appName = null)
    {
        // Falls back to Info when no level is given.
        minLogLevel ??= LogLevel.Info;
        // A null configuration is replaced by a new one, which the caller gets only through the
        // return value.
        var conf = configuration ?? new LoggingConfiguration();
        
        var loggerServerTarget = new MireDexLoggerServerTarget
        {
            ClientKey = clientKey,
            Url = url,
            HeaderName = headerName,
            InternalLogFile = internalLoggerFile,
            AppName = appName
        };
        
        // With the default 100, buffered events are handed to the HTTP target as a batch at least
        // every 100 milliseconds.
        var target = new BufferingTargetWrapper
        {
            FlushTimeout = flushTimeout,
            WrappedTarget = loggerServerTarget,
            Name = BufferingWrapperName
        };
        conf.AddTarget(target);
        conf.LoggingRules.Add(new LoggingRule("*", minLogLevel, target));

        return conf;
    }
}
