/*
 * Holds the shared solvodexLogger instance, built in a static field initializer from a
 * platform-dependent NLog file path, and maps the library's LogLevel values onto NLog levels.
 * Because Logger is initialized with the class, DefaultPath runs, and may create a directory, the
 * first time modLogger is touched. An exception thrown there surfaces as a
 * TypeInitializationException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;
using solvodexLoggerConfiguration = global::NLog.Config.LoggingConfiguration;
using solvodexLoggerFactory = global::NLog.LogFactory;
using solvodexLoggerRef = global::NLog.Logger;
using solvodexLoggerTarget = global::NLog.Targets.Target;

namespace xCore
{
    [global::Microsoft.VisualBasic.CompilerServices.StandardModule]
    public sealed class modLogger
    {
        public const string _Enter = "Enter";
        public const string _Exit = "Exit";

        public static solvodexLogger Logger = new solvodexLogger(DefaultPath, null, null, null);

        /// <summary>
        /// Every path ends in NLog's ${shortdate} renderer, so there is one file per day. On Unix
        /// or macOS, a command line containing "/com." in any case selects a folder under local
        /// application data, created if absent; otherwise the path is /var/log/xLog. Other
        /// platforms log under NLog's ${tempdir}.
        /// </summary>
        private static string DefaultPath
        {
            get
            {
                PlatformID platform = Environment.OSVersion.Platform;
                if (platform == PlatformID.Unix || platform == PlatformID.MacOSX)
                {
                    if (Environment.CommandLine.Contains("/com.", StringComparison.OrdinalIgnoreCase))
                    {
                        string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "log", "xlog");
                        Directory.CreateDirectory(folder);
                        return Path.Combine(folder, "${shortdate}.log");
                    }
                    return Path.Combine("/", "var", "log", "xLog", "${shortdate}.log");
                }
                return "${tempdir}/xLog/${shortdate}.log";
            }
        }

        /// <summary>
        /// Maps each value one to one; any value outside the seven listed throws
        /// ArgumentOutOfRangeException. DebuggerStepThrough makes the debugger step over this
        /// method.
        /// </summary>
        [DebuggerStepThrough]
        internal static global::NLog.LogLevel ToNLogLevel(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.Trace:
                    return global::NLog.LogLevel.Trace;
                case LogLevel.Debug:
                    return global::NLog.LogLevel.Debug;
                case LogLevel.Info:
                    return global::NLog.LogLevel.Info;
                case LogLevel.Warn:
                    return global::NLog.LogLevel.Warn;
                case LogLevel.Error:
                    return global::NLog.LogLevel.Error;
                case LogLevel.Fatal:
                    return global::NLog.LogLevel.Fatal;
                case LogLevel.Off:
                    return global::NLog.LogLevel.Off;
                default:
                    throw new ArgumentOutOfRangeException(nameof(logLevel));
            }
        }
    }
}
